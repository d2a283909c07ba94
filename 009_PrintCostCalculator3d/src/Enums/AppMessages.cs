/*
 * Names the kinds of message the app can send, such as startup, server or settings changes, new
 * records and demo mode. Values run 0 to 17 in listed order.
 */
namespace PrintCostCalculator3d.Enums;

public enum AppMessages
{
    OnAppStarted,
    OnServerSettingsChanged,
    OnCheckServerConnection,
    OnSettingsChanged,
    OnFilesChanged,
    OnRefreshData,
    OnRefreshSettings,
    OnStartupStarted,
    OnStartupDone,
    OnCurrentJobInfoChanged,
    OnPrinterStateChanged,
    OnMaterialCreated,
    OnManufacturerCreated,
    OnWorkstepCreated,
    OnWorkstepCategoryCreated,
    OnMachineHourRateCreated,
    OnFilterChanged,
    OnDemoModeChanged
}
