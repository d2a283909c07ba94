using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// A Page displays content by its specified layout.
/// </summary>
public partial class LicenseDetailsModalPage : ContentPage
{
    /// <summary>
	///  Creates a page that is the content of a View.
	/// </summary>
	/// <param name="viewModel">The viewModel to use.</param>
    public LicenseDetailsModalPage(LicenseDetailsModalPageViewModel viewModel)
    {
        InitializeComponent();
        // The lifecycle overrides cast BindingContext back to this view model type, so replacing
        // it with another object makes their calls fail silently.
        this.BindingContext = viewModel;
    }

    /// <inheritdoc/>
    protected async override void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            // Because this override is async void, an exception escaping here could not be caught
            // by the caller, so every failure from loading is swallowed.
            await ((LicenseDetailsModalPageViewModel)this.BindingContext!).OnAppearing();
        }
        catch (Exception)
        {
        }
    }

    /// <inheritdoc/>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        try
        {
            ((LicenseDetailsModalPageViewModel)this.BindingContext!).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    /// <inheritdoc/>
    protected override bool OnBackButtonPressed() => false;
}
