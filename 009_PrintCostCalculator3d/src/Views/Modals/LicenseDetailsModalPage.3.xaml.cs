/*
 * Creates the license-details modal page: it builds the page's XAML layout, then binds it to the
 * injected view model.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class LicenseDetailsModalPage : ContentPage
{
    public LicenseDetailsModalPage(LicenseDetailsModalPageViewModel pageModel)
        : base()
    {
        InitializeComponent();

        // Bindings declared in the XAML resolve against this view model.
        BindingContext = pageModel;
    }
}
