/*
 * Page code-behind that builds the XAML UI and binds it to a new SettingsViewModel, with no
 * handlers of its own.
 */
using Newtonsoft.Json.Linq;
using PrintCostCalculator3d.ViewModels;
using SharedMauiCoreLibrary;
using System.Text.Json;

namespace PrintCostCalculator3d.Views;
public partial class SettingsPage : ContentPage
{
    #region Constructor
    public SettingsPage()
    {
        InitializeComponent();
        var viewModel = new SettingsViewModel();
        BindingContext = viewModel;
    }
    #endregion

    #region Methods
    #endregion
}
