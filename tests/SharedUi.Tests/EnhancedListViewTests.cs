/*
 * Tests that EnhancedListView keeps its sort and selection bound to a page's view model. Each test
 * builds the list through NewPage and runs its body through Ui.Run. The list's sort descriptor
 * comes from the view model, so assigning a new one re-sorts the shown items. Selection goes both
 * ways: the list view writes a new selection list to the view model, and a list the view model
 * assigns replaces what the list view has selected.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;
using TelmeNia.Shared.Syncfusion.Controls;
using SelectionMode = Syncfusion.Maui.ListView.SelectionMode;

namespace SharedUi.Tests;

public class EnhancedListViewTests
{
    record Printer(string Name);

    /// <summary>A data page's view model: the list it shows, its sort order and its selection list.</summary>
    class PageModel : BindableObject
    {
        /// <summary>
        /// The items start out of alphabetical order, so the first sorted assertion shows that the
        /// descriptor was applied.
        /// </summary>
        public ObservableCollection<Printer> Printers { get; } = [new("Mk4"), new("Ender 3"), new("X1C")];
        public SortDescriptor Sort { get => (SortDescriptor)GetValue(SortProperty); set => SetValue(SortProperty, value); }
        public static readonly BindableProperty SortProperty = BindableProperty.Create(nameof(Sort), typeof(SortDescriptor), typeof(PageModel));
        public IList SelectedList { get => (IList)GetValue(SelectedListProperty); set => SetValue(SelectedListProperty, value); }
        /// <summary>
        /// TwoWay is the property's default mode, so values the list view writes come back into the
        /// view model.
        /// </summary>
        public static readonly BindableProperty SelectedListProperty = BindableProperty.Create(nameof(SelectedList), typeof(IList), typeof(PageModel), null, BindingMode.TwoWay);
    }

    static (EnhancedListView, PageModel) NewPage(SelectionMode mode)
    {
        // No Direction is set, and the first test shows this sorts ascending. SelectedList starts
        // as an empty ArrayList, so the second test can check that the list is replaced.
        var model = new PageModel { Sort = new SortDescriptor { PropertyName = nameof(Printer.Name) }, SelectedList = new ArrayList() };
        var list = new EnhancedListView { SelectionMode = mode, BindingContext = model };
        list.SetBinding(SfListView.ItemsSourceProperty, nameof(PageModel.Printers));
        list.SetBinding(EnhancedListView.DefaultSortDescriptorProperty, nameof(PageModel.Sort));
        list.SetBinding(EnhancedListView.SelectedItemsListProperty, nameof(PageModel.SelectedList), BindingMode.TwoWay);
        return (list, model);
    }

    /// <summary>
    /// Reads the DataSource's display order, which sorting changes. The bound Printers collection
    /// keeps its order.
    /// </summary>
    static string[] Shown(EnhancedListView list) => list.DataSource.DisplayItems.Cast<Printer>().Select(p => p.Name).ToArray();

    [Fact]
    public Task TheSortToggleOfAPageReordersTheList() => Ui.Run(() =>
    {
        var (list, model) = NewPage(SelectionMode.Single);
        // Ascending by name puts "Ender 3" first, then "Mk4", then "X1C".
        Assert.Equal(["Ender 3", "Mk4", "X1C"], Shown(list));

        // The page's sort command assigns a new descriptor with the other direction.
        model.Sort = new SortDescriptor { PropertyName = nameof(Printer.Name), Direction = ListSortDirection.Descending };

        Assert.Equal(["X1C", "Mk4", "Ender 3"], Shown(list));
        // The data source holds exactly one descriptor, and it is the same instance as the
        // model's. A new assignment replaces the old descriptor instead of adding to it.
        Assert.Same(model.Sort, Assert.Single(list.DataSource.SortDescriptors));
    });

    [Fact]
    public Task TheSelectionReachesTheViewModelAsANewListAndItsClearingDeselects() => Ui.Run(() =>
    {
        var (list, model) = NewPage(SelectionMode.Multiple);
        var before = model.SelectedList;
        list.SelectedItems!.Add(model.Printers[0]);
        list.SelectedItems.Add(model.Printers[2]);

        // A new list each time, so the view model's property change (and its commands' CanExecute) fires.
        Assert.NotSame(before, model.SelectedList);
        // The items arrive in the order they were selected.
        Assert.Equal([model.Printers[0], model.Printers[2]], model.SelectedList.Cast<Printer>());

        // After deleting, the view model empties its list; the list view deselects.
        model.SelectedList = new ArrayList();
        Assert.Empty(list.SelectedItems);
    });

    [Fact]
    public Task ASingleSelectionFromTheViewModelIsHandedOnAsAOneItemList() => Ui.Run(() =>
    {
        var (list, model) = NewPage(SelectionMode.Single);
        // Even in single mode the view model gets a list, here one item long.
        list.SelectedItem = model.Printers[1];
        Assert.Equal([model.Printers[1]], model.SelectedList.Cast<Printer>());
    });
}
