using PrintCostCalculator3d.Services;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Licensing;
using TelmeNia.Shared.Core.Licensing.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using Syncfusion.Maui.TabView;
using System.Collections;
using System.ComponentModel;
using static PrintCostCalculator3d.Models.Settings.SettingsApp;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class WelcomeModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region SyncFusion

    public SfTabView tabView;

    #endregion

    #region Boolean

    #region Steps

    public bool AcceptedFirebaseService
        => AcceptFirebaseTermsOfService && AcceptFirebaseDataProcessing && AcceptFirebaseRealtimeDatabase && AcceptFirebaseDisclaimer;

    #endregion

    #region Privacy

    [ObservableProperty]
    bool askOnLeaving = true;

    #endregion

    #region Firebase

    [ObservableProperty]
    bool showFirebaseSection = true;

    #endregion

    [ObservableProperty]
    bool showLicenseSection = true;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool isRefreshing;

    [ObservableProperty]
    bool hasChanges;

    [ObservableProperty]
    bool isEdit;

    #endregion


    #region Properties

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    [NotifyCanExecuteChangedFor(nameof(GoToNextSectionCommand))]
    [NotifyCanExecuteChangedFor(nameof(GoToPreviousSectionCommand))]
    int index;

    [ObservableProperty]
    string endUserLicenseAgreement = "Your software usage agreement goes here...";

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool canClose;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    [NotifyCanExecuteChangedFor(nameof(GoToNextSectionCommand))]
    bool acceptPrivacyPolicy = false;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool acceptSoftwareUsageAgreement = false;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool useFreeVersion = false;

    [ObservableProperty]
    string license = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ActivateLicenseCommand))]
    bool licenseFormatValid = false;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ActivateLicenseCommand))]
    bool licenseEmpty = false;

    [ObservableProperty]
    bool licenseStatus = false;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool licenseCheckValid = false;

    [ObservableProperty]
    string? licenseStatusMessage = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool loginValid;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool disableFirebase;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool acceptFirebaseTermsOfService = false;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool acceptFirebaseDataProcessing = false;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool acceptFirebaseRealtimeDatabase = false;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    bool acceptFirebaseDisclaimer = false;

    [ObservableProperty]
    Firebase.Auth.UserInfo? userInfo;

    #endregion

    #region Constructor

    public WelcomeModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        LoadSettings();
    }

    #endregion

    #region Methods

    void LoadSettings()
    {
        base.LoadSettings();
        IsLoading = true;

        AcceptPrivacyPolicy = Privacy_AcceptPrivacyPolicy;
        AcceptSoftwareUsageAgreement = License_AcceptEndUserLicenseAgreement;

        AllowCrashAnalytics = Privacy_AllowCrashAnalytics;
        AllowAnalyticsData = Privacy_AllowAnalyticsData;

        LicenseInfo? info = JsonConvertHelper.ToObject<LicenseInfo>(Models.Settings.SettingsApp.LicenseInfo);
        if(IsLightVersion)
        {
            License = info?.License ?? string.Empty;
        }
        else
        {
            if (info is not null)
                info.IsValid = true;
            if (info is not null)
                info.IsActive = true;
            ShowLicenseSection = false;
            LicenseCheckValid = true;
        }

        EnableFirebase = RemoteConfig?.EnableFirebase ?? false;
        AcceptFirebaseTermsOfService = Firebase_AcceptFirebaseTermsOfService;
        AcceptFirebaseDataProcessing = Firebase_AcceptFirebaseDataProcessing;
        AcceptFirebaseRealtimeDatabase = Firebase_AcceptFirebaseRealtimeDatabase;
        AcceptFirebaseDisclaimer = Firebase_AcceptFirebaseDisclaimer;

        IsLoading = false;
    }

    [RelayCommand(CanExecute = nameof(GoBackCommand_CanExcecute))]
    Task<bool> GoBack() => Back();

    bool GoBackCommand_CanExcecute()
        => CanClose && AcceptPrivacyPolicy && (UseFreeVersion || LicenseCheckValid) && (DisableFirebase || AcceptedFirebaseService);


    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await ReadEndUserLicenseAgreement();
            if (!IsLightVersion) return;
            // Check last license state
            if (LicenseManager is not null && LicenseManager.CurrentLicense is not null)
            {
                ILicenseQueryResult? result = await LicenseManager.CheckLicenseAsync(LicenseManager.CurrentLicense);
                await DispatchManager.Instance.DispatchAsync(async () => {
                    LicenseKey = LicenseManager?.CurrentLicense?.License ?? string.Empty;
                    LastLicenseCheck = DateTime.Now;
                    LicenseValid = result?.Valid ?? false;
                    Models.Settings.SettingsApp.LicenseInfo = JsonConvertHelper.ToSettingsString(LicenseManager.CurrentLicense) ?? string.Empty;
                    await SaveSettingsEncryptedAsync(Firebase_PassPhrase, Encryption_Password);
                });
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await DispatchManager.Instance.DispatchAsync(() => {
            SetBusy(false);
            IsRefreshing = false;
        });
    }
    bool RefreshCommand_CanExcecute()
        => !IsRefreshing;

    [RelayCommand(CanExecute = nameof(GoToNextSectionCommand_CanExcecute))]
    void GoToNextSection()
    {
        Index++;
    }
    bool GoToNextSectionCommand_CanExcecute()
        => Index < tabView?.Items?.Count - 1;


    [RelayCommand(CanExecute = nameof(GoToPreviousSectionCommand_CanExcecute))]
    void GoToPreviousSection()
    {
        Index--;
    }
    bool GoToPreviousSectionCommand_CanExcecute()
        => Index > 0;

    [RelayCommand(CanExecute = nameof(ActivateLicenseCommand_CanExecute))]
    async Task ActivateLicense()
    {
        try
        {
            if (string.IsNullOrEmpty(License))
            {
                await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogLicenseKeyInvalidHeadline,
                    string.Format(Strings.DialogLicenseKeyInvalidFormatContent, LicenseKey), Strings.OK, null);
                return;
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                LicenseCheckValid = false;
            });

            SecretAppSetting? appKeys = SecretAppSettingReader.ReadSection<SecretAppSetting>(nameof(PrintCostCalculator3d));
            LicenseInfo license = new()
            {
                LastCheck = DateTime.Now,
                ProductCode = appKeys?.LicenseManagerProductCode ?? string.Empty,
                Domain = DeviceProviderService.GetDeviceId() ?? string.Empty,
                License = License,
                IsValid = false,
            };
            if (LicenseManager is not null)
            {
                var result = await LicenseManager.ActivateLicenseAsync(license);

                await DispatchManager.Instance.DispatchAsync(() => {
                    LicenseStatus = result?.Success ?? false;
                    LicenseStatusMessage = result?.Message ?? string.Empty;
                });
                if (result?.Success == true)
                {
                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        LicenseKey = License;
                        LicenseCheckValid = true;

                        Models.Settings.SettingsApp.LicenseInfo = JsonConvertHelper.ToSettingsString(license) ?? string.Empty;

                        App_LastSettingsChange = DateTime.Now;
                        await SaveSettingsEncryptedAsync(Firebase_PassPhrase, Encryption_Password);
                    });
                }
                else
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(Strings.LicenseKeyInvalidOrOfflineDialogHeadline,
                        Strings.LicenseKeyInvalidOrOfflineDialogContent, Strings.OK, null);
                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        IsRefreshing = false;
                        SetBusy(false);
                    });
                    return;
                }

                await DispatchManager.Instance.DispatchAsync(() => {
                    LicenseManager.CurrentLicense = license;
                    WeakReferenceMessenger.Default.Send(new Models.Messages.LicenseChangedMessage(license));
                });
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        DispatchManager.Instance.Dispatch(() => {
            IsRefreshing = false;
            SetBusy(false);
        });
    }
    bool ActivateLicenseCommand_CanExecute()
        => LicenseFormatValid && !LicenseEmpty;
#if RELEASE
    [RelayCommand]
#endif
    async Task DeactivateLicense()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDeactivateLicenseHeadline,
                    Strings.DialogDeactivateLicenseContent, Strings.Deactiviate, Strings.Cancel)
                && LicenseManager is not null && LicenseManager.CurrentLicense is not null)
            {
                ILicenseQueryResult? result = await LicenseManager.DeactivateLicenseAsync(LicenseManager.CurrentLicense);

                await DispatchManager.Instance.DispatchAsync(async () =>
                {
                    LicenseKey = LicenseManager?.CurrentLicense?.License ?? string.Empty;
                    LastLicenseCheck = DateTime.Now;
                    LicenseValid = result?.Success == true ? false : LicenseValid;
                    Models.Settings.SettingsApp.LicenseInfo = JsonConvertHelper.ToSettingsString(LicenseManager?.CurrentLicense) ?? string.Empty;

                    App_LastSettingsChange = DateTime.Now;
                    await SaveSettingsEncryptedAsync(Firebase_PassPhrase, Encryption_Password);
                });
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    Task<string?> ShowLicense()
        => ShellNavigator.Instance.DisplayPromptAsync(Strings.License, Strings.LicenseKey, Strings.OK, Strings.Cancel, null, -1, null, LicenseKey);


    [RelayCommand]
    async Task OpenWebSite(object parameter)
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            string url = "https://calculator-shop.example/datenschutz/pp-3d-druckkosten-kalkulator-app/";
            switch(parameter as string)
            {
                case "privacy":
                    url = "https://calculator-shop.example/datenschutz/pp-3d-druckkosten-kalkulator-app/";
                    break;
                case "shop":
                    url = "https://calculator-shop.example/produkt/3d-druckkosten-kalkulator-3-0-nextgen-multiplattform/";
                    break;
                case "docs":
                    url = "https://calculator-shop.example/docs/3d-druckkosten-kalkulator-3-0/";
                    break;
            }
            await ConfirmExternalUriHelper.OpenExternalUriAsync(url);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    async Task ReadEndUserLicenseAgreement()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            using Stream fs = await FileSystem.Current.OpenAppPackageFileAsync(@"Resources\EULA\eula-3d-print-cost-calcualtor-english.txt");
            using StreamReader sr = new(fs);
            string eula = await sr.ReadToEndAsync();

            await DispatchManager.Instance.DispatchAsync(() => {
                EndUserLicenseAgreement = eula;
            });
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("user-info", out var value))
        {
            if(value is Firebase.Auth.UserInfo user)
            {
                UserInfo = user;
                OnPropertyChanged(nameof(UserInfo));
            }
        }
    }

    public async Task OnAppearing()
    {
        try
        {
            base.OnAppearing();
            DispatchManager.Instance.Dispatch(() => {
                SetBusy(true);
                HasLicense = LicenseValid;
            });
            if (!IsStartUp)
                LoadSettings();
            else
                await Refresh();
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        IsStartUp = false;
        await SetBusyAsync(false, Dispatcher);
    }

    /// <summary>
    /// Called when the page is leaving
    /// </summary>
    public void OnDisappearing()
    {
        base.OnDisappearing();
        EnableFirebase = RemoteConfig?.EnableFirebase ?? false;
    }

    #endregion
    #region Events

    #region PropertyChanged

    partial void OnUserInfoChanged(Firebase.Auth.UserInfo? value)
    {
        LoginValid = value is not null;
    }

    partial void OnIndexChanged(int value)
    {
        if (!CanClose)
            CanClose = value >= tabView?.Items?.Count - 1;
    }

    partial void OnAcceptPrivacyPolicyChanged(bool value)
    {
        if (!IsLoading)
        {
            Privacy_AcceptPrivacyPolicy = value;
            PrintCostCalculator3d.Models.Settings.SettingsApp.SaveSetting(setting => Privacy_AcceptPrivacyPolicy);
        }
    }

    partial void OnAcceptSoftwareUsageAgreementChanged(bool value)
    {
        if (!IsLoading)
        {
            License_AcceptEndUserLicenseAgreement = value;
            PrintCostCalculator3d.Models.Settings.SettingsApp.SaveSetting(setting => License_AcceptEndUserLicenseAgreement);
        }
    }

    partial void OnUseFreeVersionChanged(bool value)
    {
        DisableFirebase = value;
    }

    partial void OnLicenseChanged(string? value)
    {
        if (value is not null && RegexHelperApp.LicenseKeyGeneratedRegex().IsMatch(value))
        {
            LicenseKey = value;
            LicenseFormatValid = true;
            Task.Run(ActivateLicense);
        }
        else
            LicenseFormatValid = false;
        LicenseEmpty = string.IsNullOrEmpty(value);
    }

    partial void OnAcceptFirebaseTermsOfServiceChanged(bool value)
    {
        if(!IsLoading)
        {
            Firebase_AcceptFirebaseTermsOfService = value;
            PrintCostCalculator3d.Models.Settings.SettingsApp.SaveSetting(setting => Firebase_AcceptFirebaseTermsOfService);
        }
        EnableFirebase = AcceptedFirebaseService;
    }

    partial void OnAcceptFirebaseDataProcessingChanged(bool value)
    {
        if(!IsLoading)
        {
            Firebase_AcceptFirebaseDataProcessing = value;
            PrintCostCalculator3d.Models.Settings.SettingsApp.SaveSetting(setting => Firebase_AcceptFirebaseDataProcessing);
        }
        EnableFirebase = AcceptedFirebaseService;
    }

    partial void OnAcceptFirebaseRealtimeDatabaseChanged(bool value)
    {
        if (!IsLoading)
        {
            Firebase_AcceptFirebaseRealtimeDatabase = value;
            PrintCostCalculator3d.Models.Settings.SettingsApp.SaveSetting(setting => Firebase_AcceptFirebaseRealtimeDatabase);
        }
        EnableFirebase = AcceptedFirebaseService;
    }

    partial void OnAcceptFirebaseDisclaimerChanged(bool value)
    {
        if (!IsLoading)
        {
            Firebase_AcceptFirebaseDisclaimer = value;
            PrintCostCalculator3d.Models.Settings.SettingsApp.SaveSetting(setting => Firebase_AcceptFirebaseDisclaimer);
        }
        EnableFirebase = AcceptedFirebaseService;
    }

    #endregion

    #endregion
}
