/*
 * Builds a modal page in code for cloud sync settings and binds every control by property name to
 * a view model created from the shared settings object. A two-way switch writes the cloud sync
 * flag back to the view model, and that same flag shows or hides the block of sync action buttons.
 * When the page is loaded, the view model's load command runs. The Close button pops the modal
 * without going through the view model.
 */
using PrintCostCalculator3d.ViewModels.Modals;
using SharedNetCoreLibrary.Helpers;
using SharedNetCoreLibrary.Utilities;

namespace PrintCostCalculator3d.Views.Modals;

public partial class AdjustCloudSyncModalPage : ContentPage
{
    #region Constructors

    public AdjustCloudSyncModalPage()
    {
        InitializeComponent();
        // The controls made in BuildLayout inherit this context from the page, so their name-only
        // bindings resolve against this view model.
        this.BindingContext = new AdjustCloudSyncModalPageViewModel(Shared.Statics.Settings);
        BuildLayout();

        // Loading runs from the Loaded event because the constructor cannot await the async load
        // command.
        this.Loaded += MainPage_Loaded;
    }

    #endregion

    #region Layout

    void BuildLayout()
    {
        ActivityIndicator busyIndicator = new() { HorizontalOptions = LayoutOptions.Center };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(AdjustCloudSyncModalPageViewModel.IsBusy));

        Button closeButton = new() { Text = "Close", HorizontalOptions = LayoutOptions.Start };
        closeButton.Clicked += CloseButton;

        Button headerSaveButton = new() { Text = "Save", HorizontalOptions = LayoutOptions.End };
        // The header button and the bottom button share SaveCommand, so both save the same way.
        headerSaveButton.SetBinding(Button.CommandProperty, nameof(AdjustCloudSyncModalPageViewModel.SaveCommand));

        // With no column definitions, both buttons share one cell and are kept apart only by their
        // Start and End alignment.
        Grid header = new() { Padding = new Thickness(10) };
        header.Add(closeButton);
        header.Add(headerSaveButton);

        Switch cloudSyncSwitch = new() { VerticalOptions = LayoutOptions.Center };
        // TwoWay lets the toggle update EnableCloudSync, which also drives the visibility of
        // syncActions below.
        cloudSyncSwitch.SetBinding(Switch.IsToggledProperty, nameof(AdjustCloudSyncModalPageViewModel.EnableCloudSync), BindingMode.TwoWay);

        HorizontalStackLayout cloudSyncRow = new() { Spacing = 10 };
        cloudSyncRow.Add(new Label { Text = "Enable cloud sync", VerticalOptions = LayoutOptions.Center });
        cloudSyncRow.Add(cloudSyncSwitch);

        Button syncFromCloudButton = new() { Text = "Sync from cloud" };
        syncFromCloudButton.SetBinding(Button.CommandProperty, nameof(AdjustCloudSyncModalPageViewModel.SyncFromCloudCommand));

        Button syncToCloudButton = new() { Text = "Sync to cloud" };
        syncToCloudButton.SetBinding(Button.CommandProperty, nameof(AdjustCloudSyncModalPageViewModel.SyncToCloudCommand));

        Button resetCloudSettingsButton = new() { Text = "Reset cloud settings" };
        resetCloudSettingsButton.SetBinding(Button.CommandProperty, nameof(AdjustCloudSyncModalPageViewModel.ResetCloudSettingsCommand));

        VerticalStackLayout syncActions = new() { Spacing = 10 };
        // The sync buttons are shown only while EnableCloudSync is true.
        syncActions.SetBinding(VisualElement.IsVisibleProperty, nameof(AdjustCloudSyncModalPageViewModel.EnableCloudSync));
        syncActions.Add(syncFromCloudButton);
        syncActions.Add(syncToCloudButton);
        syncActions.Add(resetCloudSettingsButton);

        VerticalStackLayout body = new() { Padding = new Thickness(10), Spacing = 10 };
        body.Add(busyIndicator);
        body.Add(cloudSyncRow);
        body.Add(syncActions);

        Button saveButton = new() { Text = "Save", Margin = new Thickness(10) };
        saveButton.SetBinding(Button.CommandProperty, nameof(AdjustCloudSyncModalPageViewModel.SaveCommand));

        // The header and bottom Save button take only their natural height, and the scrollable
        // body fills the rest.
        Grid root = new()
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            }
        };
        root.Add(header, 0, 0);
        root.Add(new ScrollView { Content = body }, 0, 1);
        root.Add(saveButton, 0, 2);

        Content = root;
    }

    #endregion

    #region Methods
    async void MainPage_Loaded(object sender, EventArgs e)
    {
        await (BindingContext as AdjustCloudSyncModalPageViewModel)?.LoadCommand.ExecuteAsync(null);
    }

    private async void CloseButton(object sender, EventArgs e)
    {
        // Closes the modal without invoking SaveCommand.
        await Navigation.PopModalAsync();
    }


    #endregion
}
