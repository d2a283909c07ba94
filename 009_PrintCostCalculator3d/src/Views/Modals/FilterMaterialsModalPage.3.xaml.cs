/*
 * Code-behind for a modal page that edits the material filter. Each time the page is navigated to,
 * it builds a new view model from the filter state held on Manager.Instance, hooks up its back and
 * save events and the color list's tap handler, and binds it. Save writes that state back to
 * Manager.Instance, back only hides the modal, and leaving the page calls CleanUp on the current
 * view model.
 */
using System.Runtime.CompilerServices;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.Views.Editors;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterMaterialsModalPage : ContentPage
{
    /// <summary>
    /// Null until the first OnNavigatedTo, which replaces it on every arrival.
    /// </summary>
    FilterMaterialsModalPageViewModel? viewModel;
    public FilterMaterialsModalPage()
    {
        InitializeComponent();
    }
    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);
        // Cleans up the view model from the latest arrival. The field keeps that instance until
        // the next arrival replaces it.
        this.viewModel?.CleanUp();
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        this.viewModel = new FilterMaterialsModalPageViewModel(Manager.Instance.CurrentSettings)
        {
            Properties = Manager.Instance.CurrentMaterialFilterProperties,
            DefaultManufacturers = Manager.Instance.CurrentMaterialManufacturers,
            SelectedManufacturers = Manager.Instance.CurrentSelectedMaterialManufacturers,

            MaterialFamilies = Manager.Instance.CurrentMaterialFamilies,
            SelectedFamilies = Manager.Instance.CurrentSelectedMaterialFamilies,

            AvailableColors = Manager.Instance.CurrentMaterialColors,
            SearchedColors = Manager.Instance.CurrentSearchedMaterialColors,

            SearchText = Manager.Instance.CurrentMaterialsSearchText,
        };
        // Removing each handler before adding it keeps a single subscription. The ListViewColors
        // tap handler would otherwise be attached again every time the page is returned to.
        this.viewModel.BackClicked -= ViewModel_BackClicked;
        this.viewModel.BackClicked += ViewModel_BackClicked;
        this.viewModel.SaveClicked -= ViewModel_SaveClicked;
        this.viewModel.SaveClicked += ViewModel_SaveClicked;
        this.ListViewColors.ItemTapped -= ListViewColors_ItemTapped;
        this.ListViewColors.ItemTapped += ListViewColors_ItemTapped;
        this.BindingContext = this.viewModel;
    }

    private async void ListViewColors_ItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        if(sender is not null && e.DataItem is ListViewColorEntry tappedColor)
        {
            DisplayModal displayModal = new()
            {
                BindingContext = tappedColor,
            };
            await SettingsPageNavigationManager.ShowDisplayModalAsync(displayModal);
            // The apply command for the tapped entry runs only after the display modal call has
            // been awaited.
            await this.viewModel?.ApplyCommand.ExecuteAsync(tappedColor!);
        }
    }

    private void ViewModel_BackClicked(object? sender, EventArgs e)
    {
        // Nothing is written to Manager.Instance here, so edits made since opening are not stored.
        SettingsPageNavigationManager.HideFilterMaterialsModalAsync();
    }
    private void ViewModel_SaveClicked(object? sender, EventArgs e)
    {
        if (this.viewModel is not null)
        {
            // Writes back the same eight values that OnNavigatedTo seeded into the view model. The
            // modal stays open.
            Manager.Instance.CurrentMaterialFilterProperties = this.viewModel.Properties;
            Manager.Instance.CurrentMaterialManufacturers = this.viewModel.DefaultManufacturers;
            Manager.Instance.CurrentSelectedMaterialManufacturers = this.viewModel.SelectedManufacturers;

            Manager.Instance.CurrentMaterialFamilies = this.viewModel.MaterialFamilies;
            Manager.Instance.CurrentSelectedMaterialFamilies = this.viewModel.SelectedFamilies;

            Manager.Instance.CurrentMaterialColors = this.viewModel.AvailableColors;
            Manager.Instance.CurrentSearchedMaterialColors = this.viewModel.SearchedColors;

            Manager.Instance.CurrentMaterialsSearchText = this.viewModel.SearchText;

        }
    }
}
