/*
 * Shows the database settings page, binds it to the view model it is given, and tells that view
 * model when the page disappears.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SettingsDatabasePage : ContentPage
{
    public SettingsDatabasePage(SettingsDatabasePageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Any exception here is discarded, including a failed cast if the binding context was
        // replaced.
        try
        {
            ((SettingsDatabasePageViewModel)BindingContext).OnDisappearing();
        }
        catch(System.Exception)
        {
        }
    }
}
