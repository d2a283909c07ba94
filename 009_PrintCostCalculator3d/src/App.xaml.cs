using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Events;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Theme;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using PrintCostCalculator3d.Models.AppCenter;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.Utilities;
using System.Globalization;
using Enums = TelmeNia.Shared.Enums;

namespace PrintCostCalculator3d;

public partial class App : Application
{
    public static App? Instance => Application.Current as App;
    /// <summary>
    /// Shared app state, also sent to message subscribers on every lifecycle change.
    /// </summary>
    public static TelmeNia.Shared.Enums.AppState State = TelmeNia.Shared.Enums.AppState.Foreground;
#if WINDOWS
    MauiWinUIWindow? activeWindow;
    public MauiWinUIWindow? ActiveWindow 
    { 
        get => activeWindow; 
        set 
        {
            if (activeWindow == value) return;
            activeWindow = value;
        }
    }
#endif

    ILocalizationManager? localizationManager;
    public ILocalizationManager? LocalizationManager 
    { 
        get => localizationManager; 
        set
        {
            if (localizationManager == value) return;
            localizationManager = value;
        }
    }

    IServiceProvider? provider;
    public IServiceProvider? Provider 
    { 
        get => provider; 
        set
        {
            if (provider == value)
                return;
            provider = value;
        }
    }

    bool _isFirstStart = true;
    public bool IsFirstStart
    {
        get => _isFirstStart;
        set
        {
            if (_isFirstStart == value)
                return;
            _isFirstStart = value;
        }
    }

    ThemeColorInfo? _themeColor;
    public ThemeColorInfo? ThemeColor
    {
        get => _themeColor;
        set
        {
            if (_themeColor == value)
                return;
            _themeColor = value;
        }
    }

    public App(IServiceProvider serviceProvider)
	{
		InitializeComponent();
        Provider = serviceProvider;
        State = TelmeNia.Shared.Enums.AppState.Initializing;
	}

    protected override Window CreateWindow(IActivationState? activationState)
    {
        // The window comes from the service container; the fallback window only carries minimum
        // size limits.
        var window = Provider?.GetRequiredService<MainWindow>();
        // UI setup is deferred onto the window's dispatcher so it runs after the window exists
        // rather than inside creation.
        window?.Dispatcher?.Dispatch(() =>
        {
            InitAppUI(window?.Dispatcher!);
        });
        return window ?? new Window()
        {
            MinimumHeight = Models.Settings.SettingsStaticDefault.MinimumWindowHeight,
            MinimumWidth = Models.Settings.SettingsStaticDefault.MinimumWindowWidth
        };
    }

    public void InitAppUI(Microsoft.Maui.Dispatching.IDispatcher dispatcher)
    {
        // Settings loading needs the dispatcher before anything reads values from SettingsApp
        // below.
        MauiSettingsGeneric<SettingsApp>.Dispatcher = dispatcher;
        MauiSettingsGeneric<SettingsApp>.LoadSettings(AppSourceGenerationContext.Default, null);
        if (Application.Current is not null)
        {
            System.Console.WriteLine($"Current AppTheme: {Application.Current.RequestedTheme}");
            var themeColorString = SettingsApp.Theme_PrimaryThemeColor;
            ThemeColor = ThemeManager.Instance.AppDefaultTheme;
            // A stored colour wins; with none stored, the default theme's primary colour is
            // written back so later starts find one.
            if (!string.IsNullOrEmpty(themeColorString))
            {
                ThemeColor = ThemeManager.Instance.FindThemeOrDefault(themeColorString);
            }
            else if(ThemeColor?.PrimaryColor is not null)
            {
                // Update settings
                SettingsApp.Theme_PrimaryThemeColor = ThemeColor.PrimaryColor.ToHex();
            }
            if (DeviceInfo.Idiom == DeviceIdiom.Desktop)
            {
                // Device defaults take precedence; otherwise the dark flag picks dark or light.
                var userTheme = SettingsApp.Theme_UseDeviceDefaultSettings 
                    ? AppTheme.Unspecified 
                    : SettingsApp.Theme_UseDarkTheme
                    ? AppTheme.Dark 
                    : AppTheme.Light;
                // Skips the assignment when the platform already shows the wanted theme or the
                // user theme is already set, avoiding a redundant theme change.
                if (Application.Current.PlatformAppTheme != userTheme && Application.Current.UserAppTheme != userTheme)
                {
                    Application.Current.UserAppTheme = userTheme;
                }
            }
            ThemeManager.Instance.UpdatePrimaryThemeColor(ThemeColor!, Application.Current);
            // Each system theme switch reloads the primary colour from settings and pushes it to
            // both the app resources and the platform.
            Application.Current.RequestedThemeChanged += (s, a) =>
            {
                Dispatcher.Dispatch(() =>
                {
                    System.Console.WriteLine($"Current AppTheme: {Application.Current.RequestedTheme}");
                    if (s is App app)
                    {
                        var themeColorString = SettingsApp.Theme_PrimaryThemeColor;
                        app.ThemeColor = ThemeManager.Instance.AppDefaultTheme;
                        if (!string.IsNullOrEmpty(themeColorString))
                        {
                            app.ThemeColor = ThemeManager.Instance.FindThemeOrDefault(themeColorString);
                        }
                        // Update theme
                        app.ThemeColor = app.ThemeColor;
                        ThemeManager.Instance.UpdatePrimaryThemeColor(app.ThemeColor!, Application.Current);
                        ThemeManager.Instance.UpdatePlatformThemeColor(app.ThemeColor);
                    }
                });
            };
        }
        // The first registered localization manager is used; the handler is attached before the
        // initial language is set so that change is also observed.
        LocalizationManager = Provider?.GetServices<ILocalizationManager>().First();
        LocalizationManager!.LanguageChanged += LocalizationManager_LanguageChanged;
        LocalizationManager!.InitialLanguage(cultureCode: SettingsApp.Localization_CultureCode);

        var culture = LocalizationManager?.CurrentCulture;
        if (culture is not null)
        {
            if (SettingsApp.Calculator_OverwriteCurrencySymbol)
            {
                // Check for correct native currency symbol and overwrite if needed
                string overwriteCultureCode = SettingsApp.Calculator_OverwriteCurrencyCulture;

                // Only specific cultures whose name matches the stored code qualify; neutral
                // cultures carry no usable currency format.
                CultureInfo? nativeCulture = CultureInfo.GetCultures(CultureTypes.AllCultures)
                               .Where(c => !c.IsNeutralCulture)
                               .Where(c => c.Name == overwriteCultureCode)
                               .FirstOrDefault();
                // A missing or unknown culture code leaves the current culture's currency format
                // untouched.
                if (nativeCulture != null && !string.IsNullOrEmpty(overwriteCultureCode))
                {
                    culture.NumberFormat.CurrencySymbol = nativeCulture.NumberFormat.CurrencySymbol;
                    culture.NumberFormat.CurrencyDecimalSeparator = nativeCulture.NumberFormat.CurrencyDecimalSeparator;
                    culture.NumberFormat.CurrencyGroupSeparator = nativeCulture.NumberFormat.CurrencyGroupSeparator;
                    culture.NumberFormat.CurrencyDecimalDigits = nativeCulture.NumberFormat.CurrencyDecimalDigits;

                    // Overwrite number format
                    if (SettingsApp.Calculator_OverwriteNumberFormat)
                    {
                        // Replaces the whole number format, so it also supersedes the four
                        // currency fields copied above.
                        culture.NumberFormat = nativeCulture.NumberFormat;
                    }
                }
            }
            // The culture is applied to the thread and to the resource strings together so
            // formatting and text stay in the same language.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            Strings.Culture = culture;
        }
        // Shell Navigator
        ShellNavigator.Instance = Provider!.GetRequiredService<IShellNavigator>();
        // Dispatch Manager
        DispatchManager.Instance = Provider!.GetRequiredService<IDispatchManager>();
    }

    private void LocalizationManager_LanguageChanged(object? sender, EventArgs e)
    {
        Dispatcher.Dispatch(() =>
        {
            if (e is LanguageChangedEventArgs eArg)
            {
                // Acts only when the new culture differs by language tag, so re-announcing the
                // current language does not prompt a restart.
                if (eArg?.Culture is not null && Thread.CurrentThread.CurrentCulture.IetfLanguageTag != eArg.Culture.IetfLanguageTag)
                {
                    Thread.CurrentThread.CurrentCulture = eArg.Culture;
                    Thread.CurrentThread.CurrentUICulture = eArg.Culture;
                    Strings.Culture = eArg.Culture;

                    // Notification to restart the app
                    ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogRestartRequiredToApplySettingsHeadline, Strings.DialogRestartRequiredToApplySettingsContent, Strings.OK);
                }
            }
        });
    }

    private void Connectivity_ConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
    {
    }
    protected override void OnStart()
    {
        base.OnStart();
        State = TelmeNia.Shared.Enums.AppState.Initializing;
        // One call registers the keys for all four platforms together with analytics and crash
        // reporting.
        AppCenter.Start(
            $"ios={AppCenterKeyManager.IOSKey()};" +
            $"android={AppCenterKeyManager.AndroidKey()};" +
            $"windowsdesktop={AppCenterKeyManager.WindowsKey()};" +
            $"macos={AppCenterKeyManager.MacOSKey()};",
            typeof(Analytics), typeof(Crashes));
        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        WeakReferenceMessenger.Default.Send(new AppStateChangedMessage(State));
        // Start ends in the foreground state, so subscribers see Initializing and then Foreground.
        this.OnResume();
    }

    protected override void OnResume()
    {
        base.OnResume();
        State = TelmeNia.Shared.Enums.AppState.Foreground;
        WeakReferenceMessenger.Default.Send(new AppStateChangedMessage(State));
    }
    protected override void OnSleep()
    {
        base.OnSleep();
        State = TelmeNia.Shared.Enums.AppState.Background;
        // Saving happens only when something changed, which keeps repeated backgrounding from
        // rewriting the file.
        if (Models.Settings.SettingsApp.SettingsChanged)
        {
            // The save runs on the dispatcher without being awaited here, so the Background
            // message may go out before it finishes.
            Dispatcher.Dispatch(async () =>
            {
                SettingsApp.App_LastSettingsChange = DateTime.Now;
                string firebasePassPhrase = Models.Settings.SettingsApp.Firebase_PassPhrase;
                string encryptionPassword = Models.Settings.SettingsApp.Encryption_Password;
                await SettingsApp.SaveSettingsEncryptedAsync(firebasePassPhrase, encryptionPassword);
            });
        }
        WeakReferenceMessenger.Default.Send(new AppStateChangedMessage(State));
    }
}
