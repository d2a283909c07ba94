/*
 * Modal page that receives its view model through the constructor and forwards its appearing and
 * disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FirebaseSettingsModalPage : ContentPage
{
    public FirebaseSettingsModalPage(FirebaseSettingsModalPageViewModel viewModel)
    {
        InitializeComponent();
        this.BindingContext = viewModel;
    }
    ~FirebaseSettingsModalPage()
    {
        
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Exceptions from the view model hook, or from the cast, are discarded.
        try
        {
            ((FirebaseSettingsModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        {
            
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((FirebaseSettingsModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
            
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the press unhandled, so default back navigation proceeds.
        return false;
    }
}
