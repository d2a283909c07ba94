/*
 * Code-behind for a page that receives its view model in the constructor and makes it the page's
 * binding context through a property that raises change notification.
 */
using TelmeNia.Shared.Core.Theme;
using PrintCostCalculator3d.ViewModels.Base;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectColorModalPage : ContentPage
{
    #region Properties
    SelectColorModalPageViewModel? lightVM =
        null;
    public SelectColorModalPageViewModel? LightVM
    {
        get => lightVM;
        set
        {
            // Skipping equal assignments avoids resetting BindingContext and raising a needless
            // change notification.
            if (lightVM != value)
            {
                lightVM = value;
                BindingContext = lightVM;
                OnPropertyChanged();
            }
        }
    }
    #endregion

    #region Constructoe
    public SelectColorModalPage(SelectColorModalPageViewModel viewModel)
    {
        InitializeComponent();
        LightVM = viewModel;
    }
    #endregion
}
