/*
 * Page code-behind that builds its XAML layout, then binds it to an injected view model.
 */
using PrintCostCalculator3d.ViewModels;


namespace PrintCostCalculator3d.Views;
public partial class PrivacyPage : ContentPage {
    #region Constructor
    public PrivacyPage(PrivacyPageViewModel viewModel) {
        InitializeComponent();

        BindingContext = viewModel;
    }
    #endregion
}
