/*
 * Builds the welcome modal's consent steps in code, one layout per step, each holding check boxes
 * and links bound to the welcome view model. Two static helpers create every link and check box,
 * so they all share the same binding pattern. The final layout holds a readiness label and
 * Previous, Close and Next buttons, and their visibility and commands come from the same view
 * model.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class WelcomeModalPage : ContentPage
{
    /// <summary>
    /// Builds the welcome sections in code. No binding sets a source, so each resolves against the
    /// page's BindingContext. Paths use nameof, so renaming or removing a view model member fails
    /// at compile time instead of leaving a dead binding. Each region is a step (a tab of
    /// <c>tabView</c>); the final region's buttons, returned, go under the steps.
    /// </summary>
    View CreateSectionsLayout()
    {
        VerticalStackLayout layout;

        #region New disclaimer
        // The local variable is reused for each step, so each later block fills only the layout
        // that AddSection has just returned.
        layout = AddSection();
        layout.Add(CreateHyperlink("Terms of the realtime database", nameof(WelcomeModalPageViewModel.OpenFirebaseTermsOfRealtimeDatabaseCommand)));
        // The same AcceptFirebaseDisclaimer property is bound again in the last step, so ticking
        // either box ticks both.
        layout.Add(CreateCheckBox("I accept the disclaimer", nameof(WelcomeModalPageViewModel.AcceptFirebaseDisclaimer)));
        #endregion

        #region Privacy Policy
        layout = AddSection();
        // The string "privacy" is passed unchanged as the command parameter to OpenWebSiteCommand.
        layout.Add(CreateHyperlink("Privacy policy", nameof(WelcomeModalPageViewModel.OpenWebSiteCommand), "privacy"));
        Label serviceAcceptedLabel = new() { Text = "Cloud service accepted" };
        // The label only reflects AcceptedFirebaseService; OneWay keeps it display-only.
        serviceAcceptedLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(WelcomeModalPageViewModel.AcceptedFirebaseService), BindingMode.OneWay);
        layout.Add(serviceAcceptedLabel);
        layout.Add(CreateCheckBox("I accept the privacy policy", nameof(WelcomeModalPageViewModel.AcceptPrivacyPolicy)));
        #endregion

        #region Software Usage
        layout = AddSection();
        layout.Add(CreateCheckBox("I accept the software usage agreement", nameof(WelcomeModalPageViewModel.AcceptSoftwareUsageAgreement)));
        layout.Add(CreateCheckBox("Use the free version", nameof(WelcomeModalPageViewModel.UseFreeVersion)));
        Label licenseValidLabel = new() { Text = "License is valid" };
        // With no explicit mode this uses the default for IsVisible, so the label only follows
        // LicenseCheckValid.
        licenseValidLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(WelcomeModalPageViewModel.LicenseCheckValid));
        layout.Add(licenseValidLabel);
        layout.Add(CreateCheckBox("Disable the cloud service", nameof(WelcomeModalPageViewModel.DisableFirebase)));
        #endregion

        #region Terms of Service
        layout = AddSection();
        layout.Add(CreateCheckBox("I accept the terms of service", nameof(WelcomeModalPageViewModel.AcceptFirebaseTermsOfService)));
        #endregion

        #region Data Protection Declaration
        layout = AddSection();
        layout.Add(CreateCheckBox("I accept the data processing terms", nameof(WelcomeModalPageViewModel.AcceptFirebaseDataProcessing)));
        #endregion

        #region Realtime Database
        layout = AddSection();
        layout.Add(CreateCheckBox("I accept the realtime database terms", nameof(WelcomeModalPageViewModel.AcceptFirebaseRealtimeDatabase)));
        #endregion

        #region Firebase Disclaimer
        layout = AddSection();
        layout.Add(CreateCheckBox("I accept the disclaimer", nameof(WelcomeModalPageViewModel.AcceptFirebaseDisclaimer)));
        #endregion

        #region Final
        // This layout is created directly rather than through AddSection, so it is not a step; it
        // is the value handed back to the caller.
        layout = new();
        Label readyLabel = new() { Text = "All set" };
        readyLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(WelcomeModalPageViewModel.CanClose));
        layout.Add(readyLabel);

        Button previousButton = new() { Text = "Previous" };
        // Previous and Next are always visible, and moving between steps is left to the two
        // section commands.
        previousButton.SetBinding(Button.CommandProperty, nameof(WelcomeModalPageViewModel.GoToPreviousSectionCommand));
        layout.Add(previousButton);

        Button closeButton = new() { Text = "Close" };
        // Close appears under the same CanClose condition as the label above, and it runs
        // GoBackCommand.
        closeButton.SetBinding(VisualElement.IsVisibleProperty, nameof(WelcomeModalPageViewModel.CanClose));
        closeButton.SetBinding(Button.CommandProperty, nameof(WelcomeModalPageViewModel.GoBackCommand));
        layout.Add(closeButton);

        Button nextButton = new() { Text = "Next" };
        nextButton.SetBinding(Button.CommandProperty, nameof(WelcomeModalPageViewModel.GoToNextSectionCommand));
        layout.Add(nextButton);
        #endregion

        return layout;
    }

    static Label CreateHyperlink(string text, string commandPath, object? parameter = null)
    {
        Label label = new() { Text = text, TextDecorations = TextDecorations.Underline };
        // The parameter is fixed when the link is built, unlike the command, which is resolved
        // through binding.
        TapGestureRecognizer tap = new() { CommandParameter = parameter };
        // The command is bound on the recognizer, which inherits the label's BindingContext, and
        // receives the parameter given (null when none is).
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        label.GestureRecognizers.Add(tap);
        return label;
    }

    static HorizontalStackLayout CreateCheckBox(string text, string isCheckedPath)
    {
        CheckBox checkBox = new();
        // TwoWay writes each tick back to the view model, and a change made to the property in the
        // view model updates the box.
        checkBox.SetBinding(CheckBox.IsCheckedProperty, isCheckedPath, BindingMode.TwoWay);
        HorizontalStackLayout row = new();
        row.Add(checkBox);
        // Only the box toggles the value; the label has no gesture, so tapping the text does
        // nothing.
        row.Add(new Label { Text = text, VerticalOptions = LayoutOptions.Center });
        return row;
    }
}
