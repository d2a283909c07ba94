/*
 * Builds the about page's controls from its XAML, then binds them to the view model passed in.
 */
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class AboutPage : ContentPage
{
    public AboutPage(AboutPageViewModel viewModel)
    {
        InitializeComponent();
        // The page's XAML bindings resolve against this view model.
        BindingContext = viewModel;
    }
}
