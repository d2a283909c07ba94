/*
 * Builds a settings menu whose buttons each take a navigation or action command from
 * SettingsViewModel, and whose light-version check boxes all show that view model's IsLightVersion
 * flag. The constructor keeps the injected view model, makes it the page's BindingContext,
 * inflates the XAML, and then attaches one typed binding per named control. When the page leaves
 * the screen, OnDisappearing hands control to the view model after the base page has run its own
 * handling.
 */
using System.Windows.Input;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class SettingsPage : ContentPage
{
    /// <summary>
    /// PageModel
    /// </summary>
    private readonly SettingsViewModel? _pageModel;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pageModel">PageModel</param>
    public SettingsPage(SettingsViewModel pageModel)
    {
        // Set the BidingContext to the pageModel,
        // otherwhise it is not working!!!!
        _pageModel = pageModel;
        // The lambda bindings below name no source, so they resolve against this BindingContext,
        // which child controls inherit; with it set first, every binding finds a SettingsViewModel
        // as soon as it is attached.
        BindingContext = pageModel;

        // Sends a marker to the trace listeners just before the XAML is inflated, so a failure
        // during inflation can be placed in the trace output.
        System.Diagnostics.Trace.WriteLine("[SettingsPage] InitializeComponent");

        // This creates the x:Name fields such as _cloudSyncNavigButton; every SetBinding below
        // must come after it, or those fields would still be null.
        InitializeComponent();

        // init bindings...
        _cloudSyncNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenCloudSyncSetupPageCommand);

        // Each lambda is static and captures nothing; the explicit ICommand return type makes the
        // bound value an ICommand whatever concrete command type the view model exposes.
        _crashAndAnalyticsNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenCrashAndAnalyticsPageCommand);

        _debuggerNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenDebuggerPageCommand);

        _permissionNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenPermissionPageCommand);

        _appLookAndFeelNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenAppLookAndFeelPageCommand);

        _appLanguageNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenAppLanguagePageCommand);

        _appEntryPointNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenAppEntryPointPageCommand);

        _databaseNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenDatabasePageCommand);

        _passPhraseNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenPassPhrasePageCommand);

        _calcDefaultsNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenCalculatorDefaultsPageCommand);

        _defaultMaterialTypesNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenDefaultMaterialTypesPageCommand);

        _projectNameNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenProjectNamePageCommand);

        _calcExportNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenCalculatorExportPageCommand);

        _calcExportIsLightVersionCheckBox
            .SetBinding(CheckBox.IsCheckedProperty, static (SettingsViewModel m) => m.IsLightVersion);

        _calcPrintFileNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenCalculatorPrintFilePageCommand);

        // This box and the other IsLightVersion boxes all read one view model flag, so a change
        // notification for IsLightVersion updates every one of them together.
        _calcPrintFileIsLightVersionCheckBox
            .SetBinding(CheckBox.IsCheckedProperty, static (SettingsViewModel m) => m.IsLightVersion);

        _calcCurrencyNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenCalculatorCurrencyPageCommand);

        _calcClearNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenCalculatorClearPageCommand);

        _excelExporterNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenExporterExcelPageCommand);

        _excelExportIsLightVersionCheckBox
            .SetBinding(CheckBox.IsCheckedProperty, static (SettingsViewModel m) => m.IsLightVersion);

        _lexOfficeSyncNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenSynchronizationLexOfficePageCommand);

        _lexOfficeSyncIsLightVersionCheckBox
            .SetBinding(CheckBox.IsCheckedProperty, static (SettingsViewModel m) => m.IsLightVersion);

        _sevDeskSyncNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenSynchronizationSevDeskPageCommand);

        // Like the other sync and export sections, this pairs a navigation button with a check box
        // that shows the shared light-version flag.
        _sevDeskSyncIsLightVersionCheckBox
            .SetBinding(CheckBox.IsCheckedProperty, static (SettingsViewModel m) => m.IsLightVersion);

        _cloudSyncIsLightVersionCheckBox
            .SetBinding(CheckBox.IsCheckedProperty, static (SettingsViewModel m) => m.IsLightVersion);

        _crashAndAnalyticsIsLightVersionCheckBox
            .SetBinding(CheckBox.IsCheckedProperty, static (SettingsViewModel m) => m.IsLightVersion);

        _adSetupNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenAdSetupPageCommand);

        _androidSpecificNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenAndroidSpecificPageCommand);

        _backupNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenBackupPageCommand);

        _restoreNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenRestorePageCommand);

        _helpNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenHelpPageCommand);

        _termsOfServiceNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenTermsOfServicePageCommand);

        _fAQNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenFAQPageCommand);

        // The bug and feature entries are bound like the page buttons; what each command opens is
        // decided by the view model.
        _submitBugNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenSubmitBugCommand);

        _submitFeatureNavigButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.OpenSubmitFeatureCommand);

        // Same binding form as the navigation buttons, but this command deletes the settings
        // rather than opening a page.
        _deleteAllSettingsButton
            .SetBinding(Button.CommandProperty, static ICommand (SettingsViewModel m) => m.DeleteAllSettingsCommand);
    }

    // The view model tells the app about a changed demo mode when the page closes.
    protected override void OnDisappearing()
    {
        // The base call runs first so the page's own disappearing handling happens before the view
        // model reacts.
        base.OnDisappearing();
        // The constructor always assigns this field from a non-nullable parameter, so ?. only
        // skips the call if null was passed despite the annotation.
        _pageModel?.OnDisappearing();
    }

}
