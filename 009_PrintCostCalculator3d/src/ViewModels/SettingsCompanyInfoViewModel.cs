/*
 * Loads the company details and the export and sync flags from the settings database, shows them
 * for editing, and writes each edit back one key at a time. A load reads every key in one
 * dictionary call on a pool thread, then assigns the properties on the UI thread with IsLoading
 * set, so the change hooks at the end of the class skip writing back the values just read. Outside
 * a load, each hook stores its single key as soon as its property changes. Choosing a logo sets
 * the path and the image bytes, which stores two keys in two separate writes. IsBusyCounter goes
 * up before a load and down again once the load's exceptions have been handled.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Files;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using PrintCostCalculator3d.Enums;
using static PrintCostCalculator3d.Models.Database.DatabaseHandler;

namespace PrintCostCalculator3d.ViewModels;

public partial class SettingsCompanyInfoViewModel : ViewModelBase
{
    /// <summary>
    /// Shows the exception dialog for the load and logo actions. It is the only dependency passed
    /// in through the constructor.
    /// </summary>
    private readonly IDialogCoordinator _dialogCoordinator;

    #region Properties

    [ObservableProperty]
    private int progress;

    /// <summary>
    /// The default of true only holds until the first load replaces it. The toolkit generates the
    /// public AddCompanyInfoToExport property and the partial OnAddCompanyInfoToExportChanged hook,
    /// which this class implements further down.
    /// </summary>
    [ObservableProperty]
    private bool addCompanyInfoToExport = true;

    [ObservableProperty]
    private bool enableLexOfficeSync;

    [ObservableProperty]
    private bool darkBackground;

    [ObservableProperty]
    private string companyName = string.Empty;

    [ObservableProperty]
    private string companyAddress = string.Empty;

    [ObservableProperty]
    private string companyCity = string.Empty;

    [ObservableProperty]
    private string companyZipCode = string.Empty;

    [ObservableProperty]
    private string companyCountry = string.Empty;

    [ObservableProperty]
    private string companyVatId = string.Empty;

    [ObservableProperty]
    private string companyPhoneNumber = string.Empty;

    [ObservableProperty]
    private string companyFaxNumber = string.Empty;

    [ObservableProperty]
    private string companyWebsite = string.Empty;

    [ObservableProperty]
    private string companyEmail = string.Empty;

    [ObservableProperty]
    private string companyLogoPath = string.Empty;

    /// <summary>
    /// Starts as an empty array, matching the fallback the load passes for this key.
    /// </summary>
    [ObservableProperty]
    private byte[] companyLogo = [];

    /// <summary>
    /// 250 matches the fallback the load passes for the logo width key.
    /// </summary>
    [ObservableProperty]
    private int maxLogoWidth = 250;

    #endregion

    public SettingsCompanyInfoViewModel(IDialogCoordinator instance)
    {
        _dialogCoordinator = instance;
    }

    #region Commands

    /// <summary>
    /// Every read of this property builds a new command, and that command only awaits the load
    /// action.
    /// </summary>
    public ICommand LoadDatabaseSettingsCommand
    {
        get
        {
            return new RelayCommand(async p =>
            {
                await LoadDatabaseSettingsAction();
            });
        }
    }

    private async Task LoadDatabaseSettingsAction()
    {
        try
        {
            // The counter is raised on the UI thread before the database read, so anything bound
            // to the busy state sees it while the read runs.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter += 1;
            });

            // Task.Run moves the database query off the calling thread, so the view stays
            // responsive while it runs.
            await Task.Run(async () =>
            {
                // A single call fetches all 15 keys. The values come back as objects and are
                // converted one by one below with GetSettingsObject.
                Dictionary<ApplicationSettingsKey, object> settings =
                    await DatabaseHandler.Instance.GetSettingsDictionaryAsync([
                        ApplicationSettingsKey.Exporter_AddCompanyInfo,
                        ApplicationSettingsKey.LexOffice_EnableLexOfficeSync,
                        ApplicationSettingsKey.Company_Name,
                        ApplicationSettingsKey.Company_Address,
                        ApplicationSettingsKey.Company_City,
                        ApplicationSettingsKey.Company_ZipCode,
                        ApplicationSettingsKey.Company_Country,
                        ApplicationSettingsKey.Company_VatId,
                        ApplicationSettingsKey.Company_Phone,
                        ApplicationSettingsKey.Company_Fax,
                        ApplicationSettingsKey.Company_Website,
                        ApplicationSettingsKey.Company_Email,
                        ApplicationSettingsKey.Company_LogoPath,
                        ApplicationSettingsKey.Company_Logo,
                        ApplicationSettingsKey.Company_LogoWidth
                    ]);

                // The assignments are dispatched back to the UI thread because each one raises
                // change notifications to bound controls.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    try
                    {
                        // Every OnXChanged hook below checks IsLoading. Without this flag, each
                        // assignment in this block would write its just-read value straight back
                        // to the database.
                        IsLoading = true;

                        AddCompanyInfoToExport =
                            GetSettingsObject<bool>(settings,
                                ApplicationSettingsKey.Exporter_AddCompanyInfo);

                        EnableLexOfficeSync =
                            GetSettingsObject<bool>(settings,
                                ApplicationSettingsKey.LexOffice_EnableLexOfficeSync);

                        CompanyName = GetSettingsObject<string>(settings,
                            ApplicationSettingsKey.Company_Name);

                        CompanyAddress =
                            GetSettingsObject<string>(settings,
                                ApplicationSettingsKey.Company_Address);

                        CompanyCity =
                            GetSettingsObject<string>(settings, ApplicationSettingsKey.Company_City);

                        CompanyZipCode =
                            GetSettingsObject<string>(settings, ApplicationSettingsKey.Company_ZipCode);

                        CompanyCountry =
                            GetSettingsObject<string>(settings,
                                ApplicationSettingsKey.Company_Country);

                        CompanyVatId = GetSettingsObject<string>(settings,
                            ApplicationSettingsKey.Company_VatId);

                        CompanyPhoneNumber =
                            GetSettingsObject<string>(settings,
                                ApplicationSettingsKey.Company_Phone);

                        CompanyFaxNumber =
                            GetSettingsObject<string>(settings, ApplicationSettingsKey.Company_Fax);

                        CompanyWebsite =
                            GetSettingsObject<string>(settings, ApplicationSettingsKey.Company_Website);

                        CompanyEmail =
                            GetSettingsObject<string>(settings, ApplicationSettingsKey.Company_Email);

                        CompanyLogoPath =
                            GetSettingsObject<string>(settings, ApplicationSettingsKey.Company_LogoPath);

                        // Only these two reads pass a third argument (an empty array and 250), and
                        // both equal the field defaults. The string and bool reads pass none.
                        CompanyLogo = GetSettingsObject<byte[]>(settings,
                            ApplicationSettingsKey.Company_Logo, new byte[0]);

                        MaxLogoWidth = GetSettingsObject<int>(settings,
                            ApplicationSettingsKey.Company_LogoWidth, 250);

                        // If an assignment above throws, this line is skipped and the catch
                        // below clears IsLoading.
                        IsLoading = false;

                        LogHelper.LogInfoFormatThreadSave(logger,
                            Strings.EventPageRefreshedFormated, "SettingsCompanyInfoViewModel");
                    }
                    catch (Exception ex)
                    {
                        // The exception is handled inside the UI-thread callback, so it does not
                        // reach the outer catch. A failed assignment is logged, but it shows no
                        // dialog.
                        IsLoading = false;
                        LogHelper.LogErrorThreadSave(logger, string.Format(
                            Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                        EventManager.Instance.LogError(ex);
                    }
                });
            });
        }
        catch (Exception ex)
        {
            // Reached when the settings query or the dispatching itself fails. The error is
            // logged, recorded with EventManager, and shown to the user in a dialog.
            LogHelper.LogErrorThreadSave(logger, string.Format(
                Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));

            EventManager.Instance.LogError(ex);
            await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline,
                string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
        }

        // This sits after the try/catch, so the counter also drops after a load whose error was
        // handled by either catch.
        await DispatchManager.UpdateUIThreadSaveAsync(() =>
        {
            IsBusyCounter -= 1;
        });
    }

    public ICommand SelectLogoCommand
    {
        get
        {
            return new RelayCommand(async p =>
            {
                await SelectLogoAction();
            });
        }
    }

    private async Task SelectLogoAction()
    {
        try
        {
            // A null or empty result means no file was chosen, and in that case the current logo
            // stays untouched.
            string imagePath = FileManager.BrowseFile(
                Strings.FilterImageFile, "", "");

            if (!string.IsNullOrEmpty(imagePath))
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    // The path is set before the bytes, and each assignment fires its own change
                    // hook. So Company_LogoPath and Company_Logo are stored by two separate
                    // SetSettings calls, in that order.
                    CompanyLogoPath = imagePath;
                    CompanyLogo = ImageHelper.GetBytesFromImage(imagePath);
                });
            }
        }
        catch (Exception ex)
        {
            LogHelper.LogErrorThreadSave(logger, string.Format(
                Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
            EventManager.Instance.LogError(ex);

            await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline,
                string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
        }
    }

    #endregion

    #region callbacks

    private void OnProgressUpdateAction(int progress)
    {
        Progress = progress;
    }

    #endregion

    #region OnModelBinding

    /// <summary>
    /// The whole load runs inside Task.Run. Once it completes, a change notification is raised
    /// under the name IsLicenseValid, so bindings to that name read it again.
    /// </summary>
    public async Task OnViewVisibleAsync()
    {
        await Task.Run(async () =>
        {
            await LoadDatabaseSettingsAction();

            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                OnPropertyChanged("IsLicenseValid");
            });
        });
    }

    public void OnViewHide()
    {
    }

    #endregion
    
    #region Observable Properties

    #region Observable properties without HandleChanged
    /// <summary>
    /// The toolkit calls these hooks only after the generated setter finds the new value differs
    /// from the old one, so assigning an equal value stores nothing. Each hook writes just its own
    /// key, and only while IsLoading is false.
    /// </summary>
    partial void OnAddCompanyInfoToExportChanged(bool value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddCompanyInfo, value);
        }
    }

    partial void OnEnableLexOfficeSyncChanged(bool value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.LexOffice_EnableLexOfficeSync, value);
        }
    }

    partial void OnCompanyNameChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Name, value);
        }
    }
    partial void OnCompanyAddressChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Address, value);
        }
    }
    partial void OnCompanyCityChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_City, value);
        }
    }

    partial void OnCompanyZipCodeChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_ZipCode, value);
        }
    }

    partial void OnCompanyCountryChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Country, value);
        }
    }

    partial void OnCompanyVatIdChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_VatId, value);
        }
    }

    partial void OnCompanyPhoneNumberChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Phone, value);
        }
    }

    partial void OnCompanyFaxNumberChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Fax, value);
        }
    }

    partial void OnCompanyWebsiteChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Website, value);
        }
    }

    partial void OnCompanyEmailChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Email, value);
        }
    }

    partial void OnCompanyLogoPathChanged(string value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_LogoPath, value);
        }
    }

    /// <summary>
    /// The generated setter compares arrays by reference. Assigning a new array with the same bytes
    /// still counts as a change and writes the logo again.
    /// </summary>
    partial void OnCompanyLogoChanged(byte[] value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_Logo, value);
        }
    }

    /// <summary>
    /// Stores the width exactly as it was assigned. The value is not clamped or checked here.
    /// </summary>
    partial void OnMaxLogoWidthChanged(int value)
    {
        if (!IsLoading)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Company_LogoWidth, value);
        }
    }
    #endregion
    #endregion
}
