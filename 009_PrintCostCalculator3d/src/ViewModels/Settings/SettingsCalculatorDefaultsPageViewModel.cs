/*
 * Exposes ten calculator defaults stored in SettingsApp as bindable properties and writes every
 * user edit straight back to SettingsApp, persisting it through MauiSettings. The constructor
 * subscribes to FirebaseHandler's UserDataChanged event and then loads the current values. When
 * user data changes, the values are reloaded through the dispatch manager. IsLoading is held true
 * during each load so the change handlers don't write the loaded values back.
 */
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
#pragma warning disable IDE0130
namespace PrintCostCalculator3d.ViewModels.Settings;
#pragma warning restore IDE0130

public partial class SettingsCalculatorDefaultsPageViewModel : AppViewModel
{
    #region Properties

    /// <summary>
    /// These initializers only hold until the constructor's LoadSettings call replaces them with
    /// the stored SettingsApp values.
    /// </summary>
    [ObservableProperty]
    public partial bool ApplyTaxes { get; set; } = true;

    [ObservableProperty]
    public partial bool ApplyEnergyCosts { get; set; } = true;

    [ObservableProperty]
    public partial bool SaveLastState { get; set; } = true;

    [ObservableProperty]
    public partial bool ConfirmPageLeaving { get; set; } = true;

    [ObservableProperty]
    public partial double Margin { get; set; } = 30;

    [ObservableProperty]
    public partial double FailRate { get; set; } = 5;

    [ObservableProperty]
    public partial double TaxRate { get; set; } = 19;

    [ObservableProperty]
    public partial double PowerLevel { get; set; } = 75;

    [ObservableProperty]
    public partial double EnergyPrice { get; set; } = 0.3;

    [ObservableProperty]
    public partial double HandlingFee { get; set; } = 0;

    #endregion

    #region Constructor

    public SettingsCalculatorDefaultsPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        // The handler is attached before the first load, so user data that changes afterwards
        // triggers a reload of all ten values.
        FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
        LoadSettings();
    }

    /// <summary>
    /// The finalizer detaches the handler from the FirebaseHandler singleton's event.
    /// </summary>
    ~SettingsCalculatorDefaultsPageViewModel()
    {
        FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
    }

    #endregion

    #region Methods

    /// <summary>
    /// This hides the base method and calls it first. Raising IsLoading before the assignments
    /// makes every OnXChanged handler skip saving. Without that flag, each load would write all ten
    /// values back to SettingsApp and persist them again. IsLoading must be reset only after the
    /// last assignment.
    /// </summary>
    void LoadSettings()
    {
        base.LoadSettings();
        IsLoading = true;
        ApplyTaxes = SettingsApp.Calculator_ApplyTaxes;
        ApplyEnergyCosts = SettingsApp.Calculator_ApplyEnergyCosts;
        SaveLastState = SettingsApp.Calculator_AutomaticallySaveLastState;
        ConfirmPageLeaving = SettingsApp.Calculator_ConfirmPageLeaving;
        Margin = SettingsApp.Calculator_Margin;
        FailRate = SettingsApp.Calculator_FailRate;
        TaxRate = SettingsApp.Calculator_TaxRate;
        PowerLevel = SettingsApp.Calculator_PowerLevel;
        EnergyPrice = SettingsApp.Calculator_EnergyPrice;
        HandlingFee = SettingsApp.Calculator_HandlingFee;
        IsLoading = false;
    }

    #endregion

    #region Events
    private void Instance_UserDataChanged(object sender, EventArgs e)
    {
        base.Instance_UserDataChanged(sender, e);
        // The reload is queued through DispatchManager rather than run directly in the event
        // callback.
        TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
        {
            // Only UserDataChangedEventArgs causes a reload; events with any other argument type
            // are ignored.
            if (e is UserDataChangedEventArgs ev)
            {
                LoadSettings();
            }
        }, false);
    }
    #endregion

    #region Partials
    /// <summary>
    /// The handlers below share one pattern: skip while loading, otherwise copy the value into
    /// SettingsApp and then save it. The lambda selects which SettingsApp member MauiSettings
    /// persists. Assigning before saving makes sure the new value is the one written.
    /// </summary>
    partial void OnApplyTaxesChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_ApplyTaxes = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_ApplyTaxes);
        }
    }
    partial void OnApplyEnergyCostsChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_ApplyEnergyCosts = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_ApplyEnergyCosts);
        }
    }
    partial void OnSaveLastStateChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_AutomaticallySaveLastState = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_AutomaticallySaveLastState);
        }
    }
    partial void OnConfirmPageLeavingChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_ConfirmPageLeaving = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_ConfirmPageLeaving);
        }
    }
    /// <summary>
    /// For example, editing Margin from 30 to 35 outside a load sets Calculator_Margin to 35 and
    /// saves it. The same assignment made inside LoadSettings changes only the property.
    /// </summary>
    partial void OnMarginChanged(double value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_Margin = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_Margin);
        }
    }
    partial void OnFailRateChanged(double value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_FailRate = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_FailRate);
        }
    }
    partial void OnTaxRateChanged(double value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_TaxRate = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_TaxRate);
        }
    }
    partial void OnPowerLevelChanged(double value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_PowerLevel = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_PowerLevel);
        }
    }
    partial void OnEnergyPriceChanged(double value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_EnergyPrice = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_EnergyPrice);
        }
    }
    /// <summary>
    /// HandlingFee follows the same rule. A value of 0 is stored and saved like any other value,
    /// because only IsLoading decides whether a save happens.
    /// </summary>
    partial void OnHandlingFeeChanged(double value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_HandlingFee = value;
            MauiSettings.SaveSetting(setting => SettingsApp.Calculator_HandlingFee);
        }
    }
    #endregion
}
