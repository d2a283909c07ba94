using PrintCostCalculator3d.ViewModels.Modals;
using Syncfusion.Maui.TabView;

namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// WelcomeModalPage.xaml is absent; its only description is the sections layout in WelcomeModalPage.Sections.cs. This lays its
/// sections out as the steps of the tab view the view model walks (<c>tabView</c>, handed over in the constructor; its
/// selected index follows <c>Index</c>), with the final section's buttons under it.
/// </summary>
public partial class WelcomeModalPage
{
    SfTabView tabView = null!;

    void InitializeComponent()
    {
        tabView = new SfTabView();
        tabView.SetBinding(SfTabView.SelectedIndexProperty, nameof(WelcomeModalPageViewModel.Index));
        Grid grid = new() { RowDefinitions = [new(GridLength.Star), new(GridLength.Auto)] };
        grid.Add(tabView);
        grid.Add(CreateSectionsLayout(), 0, 1);
        Content = grid;
    }

    /// <summary>Adds a step (a tab headed by its number) and returns the layout its section fills.</summary>
    VerticalStackLayout AddSection()
    {
        VerticalStackLayout section = new();
        tabView.Items.Add(new SfTabItem { Header = $"{tabView.Items.Count + 1}", Content = new ScrollView { Content = section } });
        return section;
    }
}
