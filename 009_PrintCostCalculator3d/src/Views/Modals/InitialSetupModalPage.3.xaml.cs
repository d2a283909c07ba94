/*
 * Builds the whole setup page in code: a top row with a back button and busy indicator, a tab view
 * with one tab per setup step, and a step progress bar below. Every control binds by property name
 * to the BindingContext the page receives, which child controls inherit. The tab view and the
 * progress bar both bind two-way to CurrentStep, so moving to another tab or step keeps the two in
 * sync.
 */
using PrintCostCalculator3d.Helpers;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ProgressBar;
using Syncfusion.Maui.TabView;

namespace PrintCostCalculator3d.Views.Modals;
public partial class InitialSetupModalPage : ContentPage
{
    #region Properties
    #endregion

    #region Constructors
    public InitialSetupModalPage()
    {
        InitializeComponent();
        // Replaces any Content set by InitializeComponent, so the code-built layout is what the
        // page shows.
        Content = CreateLayout();
    }
    #endregion

    #region Layout
    static View CreateLayout()
    {
        Button backButton = new() { Text = "Back" };
        backButton.SetBinding(Button.CommandProperty, nameof(InitialSetupModalPageViewModel.GoBackCommand));

        ActivityIndicator busyIndicator = new();
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(InitialSetupModalPageViewModel.IsBusy), BindingMode.TwoWay);

        SfTabView tabView = new();
        // Tab order sets the index CurrentStep must match: Manufacturers is 0, Materials 1,
        // Printers 2.
        tabView.SetBinding(SfTabView.SelectedIndexProperty, nameof(InitialSetupModalPageViewModel.CurrentStep), BindingMode.TwoWay);
        tabView.Items.Add(CreateStepTab("Manufacturers",
            nameof(InitialSetupModalPageViewModel.Manufacturers),
            nameof(InitialSetupModalPageViewModel.CompleteManufacturersCommand)));
        tabView.Items.Add(CreateStepTab("Materials",
            nameof(InitialSetupModalPageViewModel.Materials),
            nameof(InitialSetupModalPageViewModel.CompleteMaterialsCommand)));
        tabView.Items.Add(CreateStepTab("Printers",
            nameof(InitialSetupModalPageViewModel.Printers),
            nameof(InitialSetupModalPageViewModel.CompletePrintersCommand)));

        SfStepProgressBar stepProgressBar = new();
        stepProgressBar.SetBinding(SfStepProgressBar.ActiveStepIndexProperty, nameof(InitialSetupModalPageViewModel.CurrentStep), BindingMode.TwoWay);
        // The bar takes its step labels from Steps and the fill of the active step from
        // StepProgress.
        stepProgressBar.SetBinding(SfStepProgressBar.ActiveStepProgressValueProperty, nameof(InitialSetupModalPageViewModel.StepProgress), BindingMode.TwoWay);
        stepProgressBar.SetBinding(SfStepProgressBar.ItemsSourceProperty, nameof(InitialSetupModalPageViewModel.Steps), BindingMode.TwoWay);

        Grid grid = new()
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };
        // Grid.Add takes column before row; the header and progress bar rows size to content while
        // the tabs take the remaining height.
        grid.Add(new HorizontalStackLayout { backButton, busyIndicator }, 0, 0);
        grid.Add(tabView, 0, 1);
        grid.Add(stepProgressBar, 0, 2);
        return grid;
    }

    /// <summary>
    /// Builds one step tab; the two path strings are resolved against the tab's inherited
    /// BindingContext.
    /// </summary>
    static SfTabItem CreateStepTab(string header, string itemsSourcePath, string completeCommandPath)
    {
        Button newButton = new() { Text = "New" };
        // All three tabs bind to the same NewItemCommand with no command parameter.
        newButton.SetBinding(Button.CommandProperty, nameof(InitialSetupModalPageViewModel.NewItemCommand));

        SfListView listView = new();
        listView.SetBinding(SfListView.ItemsSourceProperty, itemsSourcePath, BindingMode.TwoWay);

        Button completeButton = new() { Text = "Continue" };
        completeButton.SetBinding(Button.CommandProperty, completeCommandPath);

        Grid grid = new()
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };
        // The list fills the star row, and the buttons sit beneath it.
        grid.Add(listView, 0, 0);
        grid.Add(new HorizontalStackLayout { newButton, completeButton }, 0, 1);
        return new SfTabItem { Header = header, Content = grid };
    }
    #endregion
}
