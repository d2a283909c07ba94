/*
 * Builds the Firebase settings modal in code once a binding context arrives, binding each control
 * by property name to FirebaseSettingsModalPageViewModel. OnBindingContextChanged calls
 * BuildLayout only while Content is null. BuildLayout stacks four terms rows from CreateTermsRow,
 * a cloud-sync switch row and a close button, then wraps the stack in a ScrollView.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FirebaseSettingsModalPage : ContentPage
{
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // Building only while Content is null means later context changes re-resolve the existing
        // bindings instead of adding another Back toolbar item and rebuilding the tree.
        if (Content is null)
            BuildLayout();
    }

    void BuildLayout()
    {
        // Two-way, so the page's busy state and the view model's IsBusy follow each other.
        this.SetBinding(IsBusyProperty, nameof(FirebaseSettingsModalPageViewModel.IsBusy), BindingMode.TwoWay);

        ToolbarItem backItem = new() { Text = "Back" };
        backItem.SetBinding(MenuItem.CommandProperty, nameof(FirebaseSettingsModalPageViewModel.BackCommand));
        ToolbarItems.Add(backItem);

        VerticalStackLayout layout = new() { Padding = 10, Spacing = 10 };

        layout.Add(CreateTermsRow("Terms of service",
            nameof(FirebaseSettingsModalPageViewModel.AcceptFirebaseTermsOfService),
            nameof(FirebaseSettingsModalPageViewModel.OpenFirebaseTermsOfServiceCommand)));
        layout.Add(CreateTermsRow("Data processing",
            nameof(FirebaseSettingsModalPageViewModel.AcceptFirebaseDataProcessing),
            nameof(FirebaseSettingsModalPageViewModel.OpenFirebaseTermsOfDataProcessingCommand)));
        layout.Add(CreateTermsRow("Realtime database",
            nameof(FirebaseSettingsModalPageViewModel.AcceptFirebaseRealtimeDatabase),
            nameof(FirebaseSettingsModalPageViewModel.OpenFirebaseTermsOfRealtimeDatabaseCommand)));
        layout.Add(CreateTermsRow("Disclaimer",
            nameof(FirebaseSettingsModalPageViewModel.AcceptFirebaseDisclaimer),
            nameof(FirebaseSettingsModalPageViewModel.OpenFirebaseTermsOfRealtimeDatabaseCommand)));

        HorizontalStackLayout enableRow = new() { Spacing = 10 };
        // The sync row is enabled only while AcceptedFirebaseService is true and is visible only
        // while HasLicense is true.
        enableRow.SetBinding(IsEnabledProperty, nameof(FirebaseSettingsModalPageViewModel.AcceptedFirebaseService));
        enableRow.SetBinding(IsVisibleProperty, nameof(FirebaseSettingsModalPageViewModel.HasLicense), BindingMode.TwoWay);
        enableRow.Add(new Label { Text = "Enable cloud sync", VerticalOptions = LayoutOptions.Center });
        Switch enableSwitch = new();
        enableSwitch.SetBinding(Switch.IsToggledProperty, nameof(FirebaseSettingsModalPageViewModel.EnableFirebase), BindingMode.TwoWay);
        enableRow.Add(enableSwitch);
        layout.Add(enableRow);

        Button closeButton = new() { Text = "Close" };
        closeButton.SetBinding(Button.CommandProperty, nameof(FirebaseSettingsModalPageViewModel.BackCommand));
        layout.Add(closeButton);

        Content = new ScrollView { Content = layout };
    }

    /// <summary>
    /// The checkbox and the "Accepted" label share acceptPath, so the label shows exactly while the
    /// box is checked. The button runs the command at openCommandPath. Both paths resolve against
    /// the binding context the returned row inherits from the page.
    /// </summary>
    static View CreateTermsRow(string title, string acceptPath, string openCommandPath)
    {
        HorizontalStackLayout row = new() { Spacing = 10 };

        CheckBox acceptCheckBox = new();
        acceptCheckBox.SetBinding(CheckBox.IsCheckedProperty, acceptPath, BindingMode.TwoWay);
        row.Add(acceptCheckBox);

        Label acceptedLabel = new() { Text = "Accepted", VerticalOptions = LayoutOptions.Center };
        acceptedLabel.SetBinding(IsVisibleProperty, acceptPath, BindingMode.TwoWay);
        row.Add(acceptedLabel);

        Button openButton = new() { Text = title };
        openButton.SetBinding(Button.CommandProperty, openCommandPath);
        row.Add(openButton);

        return row;
    }
}
