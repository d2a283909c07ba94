/*
 * A modal page that takes its view model by injection, makes it the binding context, and forwards
 * the Loaded, appearing and disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// FilterEventsModalPage lets the user filter events by a search text and selectable properties.
/// </summary>
public partial class FilterEventsModalPage : ContentPage
{
    public FilterEventsModalPage(FilterEventsModalPageViewModel viewModel)
    {
        InitializeComponent();

        // The binding context must be set first, because the next line casts it to reach the
        // handler.
        BindingContext = viewModel;
        Loaded += ((FilterEventsModalPageViewModel)BindingContext).Pages_Loaded;
    }
    /// <summary>
    /// Removes the Loaded handler that the constructor attached.
    /// </summary>
    ~FilterEventsModalPage()
    {
        Loaded -= ((FilterEventsModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's hook is caught and discarded, so the page still
        // appears.
        try
        {
            ((FilterEventsModalPageViewModel)BindingContext).OnAppearing();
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
            ((FilterEventsModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false lets the platform's default back navigation run.
        return false;
    }
}
