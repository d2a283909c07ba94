/*
 * Edits the company details and display options used for calculator exports, keeping each bindable
 * property in step with a stored value in SettingsApp. Every property change handler copies the
 * new value into SettingsApp and saves it, unless IsLoading is set. Text fields are saved with
 * SaveSettingAsync and a passphrase from TryDecryptPassphrase; the toggles, logo path and logo
 * width use SaveSetting. LoadSettings fills all properties from SettingsApp under the IsLoading
 * flag. It runs at construction and again, through the dispatcher, whenever FirebaseHandler
 * reports changed user data. SelectLogoFile lets the user pick an image, then sets the stored logo
 * path and the preview together.
 */
using PrintCostCalculator3d.Views.Settings;
using CommunityToolkit.Mvvm.Input;
using TelmeNia.Core.Utilities;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using System;
using System.Threading.Tasks;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Layouts;

namespace PrintCostCalculator3d.ViewModels.Settings;


public partial class SettingsCalculatorExportCompanyInfoPageViewModel : AppViewModel
{

    #region Variables
    #endregion

    #region Overrides
    #endregion

    #region Properties

    [ObservableProperty]
    string companyName = string.Empty;

    partial void OnCompanyNameChanged(string value)
    {
        // While LoadSettings is copying stored values into the properties, IsLoading is true, so
        // this returns early. Without it, each of the nine text fields would write its just-loaded
        // value back and start a save.
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyName = value;
        // The selector tells SaveSettingAsync which member to persist. The passphrase is worked
        // out again on each change from Firebase_PassPhrase and Encryption_Password, so a later
        // change to either is picked up on the next edit.
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyName, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }

    [ObservableProperty]
    string companyAddress = string.Empty;

    partial void OnCompanyAddressChanged(string value)
    {
        // The same load guard as in OnCompanyNameChanged. All the text fields below follow this
        // assign-then-save-with-passphrase pattern.
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyAddress = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyAddress, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }

    [ObservableProperty]
    string companyCity = string.Empty;

    partial void OnCompanyCityChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyCity = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyCity, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }

    [ObservableProperty]
    string companyZip = string.Empty;

    partial void OnCompanyZipChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyZipCode = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyZipCode, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }


    [ObservableProperty]
    string companyPhone = string.Empty;

    partial void OnCompanyPhoneChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyPhone = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyPhone, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }

    [ObservableProperty]
    string companyFax = string.Empty;

    partial void OnCompanyFaxChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyFax = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyFax, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }


    [ObservableProperty]
    string companyMail = string.Empty;

    partial void OnCompanyMailChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyMail = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyMail, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }

    [ObservableProperty]
    string companyVat = string.Empty;

    partial void OnCompanyVatChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyVAT = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyVAT, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }

    [ObservableProperty]
    string companyWebsite = string.Empty;

    partial void OnCompanyWebsiteChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyWebsite = value;
        SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyWebsite, AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), null);
    }

    [ObservableProperty]
    bool addPhoneNumber = true;

    /// <summary>
    /// The boolean toggles, logo path and logo width use the synchronous SaveSetting with only the
    /// member selector, with no passphrase or serializer context.
    /// </summary>
    partial void OnAddPhoneNumberChanged(bool value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyAddPhoneNumber = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddPhoneNumber);
    }

    [ObservableProperty]
    bool addFaxNumber = true;

    partial void OnAddFaxNumberChanged(bool value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyAddFaxNumber = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddFaxNumber);
    }

    [ObservableProperty]
    bool addVatId = true;

    partial void OnAddVatIdChanged(bool value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyAddVatId = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddVatId);
    }

    [ObservableProperty]
    bool addEmail = true;

    partial void OnAddEmailChanged(bool value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyAddEmail = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddEmail);
    }

    [ObservableProperty]
    bool addWebsite = true;

    partial void OnAddWebsiteChanged(bool value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyAddWebsite = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddWebsite);
    }

    [ObservableProperty]
    bool addLogo = true;

    partial void OnAddLogoChanged(bool value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyAddLogo = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddLogo);
    }

    [ObservableProperty]
    string logoFilePath = string.Empty;

    /// <summary>
    /// The same path is also set by SelectLogoFile, so picking a file is persisted through this
    /// handler once IsLoading is false.
    /// </summary>
    partial void OnLogoFilePathChanged(string value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyLogoUriString = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyLogoUriString);
    }

    [ObservableProperty]
    int logoWidth = 250;

    /// <summary>
    /// There is no range check here, so any int the view binds, including zero or negative values,
    /// is stored as it is.
    /// </summary>
    partial void OnLogoWidthChanged(int value)
    {
        if (IsLoading) return;
        SettingsApp.Calculator_Export_CompanyLogoWidth = value;
        SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyLogoWidth);
    }

    /// <summary>
    /// This is a preview control only and is never saved. It is rebuilt from LogoFilePath in
    /// LoadSettings and in SelectLogoFile.
    /// </summary>
    [ObservableProperty]
    Microsoft.Maui.Controls.Image logo;

    #endregion

    #region Construtor
    public SettingsCalculatorExportCompanyInfoPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        // The handler is attached before the first LoadSettings, so a user data change raised
        // during construction still causes a reload.
        FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
        LoadSettings();
    }

    ~SettingsCalculatorExportCompanyInfoPageViewModel()
    {
        // The handler is detached from the FirebaseHandler singleton when this instance is
        // finalized.
        FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
    }
    #endregion

    #region Methods
    void LoadSettings()
    {
        // The base settings are loaded first. IsLoading is then raised before any property below
        // is assigned.
        base.LoadSettings();
        IsLoading = true;
        // The toggles and logo settings are assigned before the text fields. All of these
        // assignments run with the save handlers held off by IsLoading.
        AddPhoneNumber = SettingsApp.Calculator_Export_CompanyAddPhoneNumber;
        AddFaxNumber = SettingsApp.Calculator_Export_CompanyAddFaxNumber;
        AddEmail = SettingsApp.Calculator_Export_CompanyAddEmail;
        AddVatId = SettingsApp.Calculator_Export_CompanyAddVatId;
        AddWebsite = SettingsApp.Calculator_Export_CompanyAddWebsite;
        AddLogo = SettingsApp.Calculator_Export_CompanyAddLogo;
        LogoWidth = SettingsApp.Calculator_Export_CompanyLogoWidth;
        LogoFilePath = SettingsApp.Calculator_Export_CompanyLogoUriString;
        // The preview is replaced only when a path is stored. If a reload gives an empty path, the
        // earlier Logo image stays as it was and is not cleared.
        if (!string.IsNullOrEmpty(LogoFilePath))
        {
            Logo = new Microsoft.Maui.Controls.Image
            {
                Source = Microsoft.Maui.Controls.ImageSource.FromFile(LogoFilePath),
            };
        }
        CompanyName = SettingsApp.Calculator_Export_CompanyName;
        CompanyAddress = SettingsApp.Calculator_Export_CompanyAddress;
        CompanyCity = SettingsApp.Calculator_Export_CompanyCity;
        CompanyZip = SettingsApp.Calculator_Export_CompanyZipCode;
        CompanyPhone = SettingsApp.Calculator_Export_CompanyPhone;
        CompanyFax = SettingsApp.Calculator_Export_CompanyFax;
        CompanyMail = SettingsApp.Calculator_Export_CompanyMail;
        CompanyVat = SettingsApp.Calculator_Export_CompanyVAT;
        CompanyWebsite = SettingsApp.Calculator_Export_CompanyWebsite;
        // Clearing the flag last turns saving back on for later edits by the user. If an
        // assignment above threw, it would stay true and block every save.
        IsLoading = false;
    }

    private void Instance_UserDataChanged(object? sender, EventArgs e)
    {
        // The base class handles the event first. This class then adds its own reload of the
        // company fields.
        base.Instance_UserDataChanged(sender, e);
        // The reload goes through DispatchManager so the property change notifications are raised
        // on the dispatcher rather than on the thread that raised the event. It runs only for
        // UserDataChangedEventArgs; other EventArgs types cause no reload.
        DispatchManager.Instance.Dispatch(() =>
        {
            if (e is UserDataChangedEventArgs data)
            {
                LoadSettings();
            }
        });
    }
    #endregion

    #region Commands
    [RelayCommand]
    Task<bool> OpenCompanyInfosPage() => ShellNavigator.Instance.GoToAsync(nameof(SettingsCalculatorDefaultsPage));

    [RelayCommand]
    async Task SelectLogoFile()
    {
        try
        {
            // The busy state is set before the picker opens and is cleared after the try/catch.
            // This way it is reset both on success and after a logged exception.
            await SetBusyAsync(true);
            var res = await SelectImageAsync(Strings.SelectCompanyLogo);
            // A cancelled pick gives null, and the null-conditional turns that into a null path.
            // This skips the update and leaves the current logo as it was.
            if (!string.IsNullOrEmpty(res?.FullPath))
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // The path is set before the Image is built because the Source reads
                    // LogoFilePath. The assignment also triggers OnLogoFilePathChanged, which
                    // saves the path.
                    LogoFilePath = res.FullPath;
                    Logo = new Microsoft.Maui.Controls.Image
                    {
                        Source = Microsoft.Maui.Controls.ImageSource.FromFile(LogoFilePath),
                    };
                }
                );
            }
        }
        catch (Exception exc)
        {
            // Errors from the picker or the dispatch are logged and swallowed, so the command
            // itself does not fault.
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }
    #endregion
}
