using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

/// <summary>
/// Handles privacy-related settings, such as enabling/disabling crash analytics and app center analytics.
/// </summary>
public partial class SettingsCrashAndAnalyticsPage : ContentPage
{
    /// <summary>
    /// Constructs a new instance of the <see cref="SettingsCrashAndAnalyticsPage"/> class.
    /// </summary>
    /// <param name="viewModel">The ViewModel that backs this page.</param>
    public SettingsCrashAndAnalyticsPage(SettingsCrashAndAnalyticsPageViewModel viewModel)
    {
        InitializeComponent();
        // OnDisappearing casts BindingContext back to this view model type.
        BindingContext = viewModel;
    }

    /// <inheritdoc/>
    protected override async void OnDisappearing()
    {
        // Base call runs first so the page's own disappearing handling is done before the view
        // model saves.
        base.OnDisappearing();
        try
        {
            // async void cannot surface exceptions to a caller, so any failure while handing on
            // changes is swallowed here to avoid crashing.
            await ((SettingsCrashAndAnalyticsPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
