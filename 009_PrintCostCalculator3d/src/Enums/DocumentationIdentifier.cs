/*
 * Keys for help topics, grouped by comments into setup, export, print-server and calculation
 * areas. Values are implicit and sequential, so blank lines and comments do not change them, but
 * inserting a member shifts every later value.
 */
namespace PrintCostCalculator3d.Enums;

public enum DocumentationIdentifier
{
    GettingStarted,
    License,
    CrashTracking,
    Analytics,
    Privacy,
    Firebase,
    Account,
    Passphrase,


    //Printer
    SetupPrinter,

    //Materials
    SetupMaterial,
    SetupMaterialAttribute,

    //GlobalCosts
    SetupWorkstep,
    SetupWorkstepCategory,
    SetupMachineHourlyRate,
    SetupService,
    SetupManufacturer,
    SetupCustomer,

    //Export
    ExportCalculation,

    //Printservers
    SetupOctoPrint,
    SetupRepetierServer,
    SetupMoonraker,

    AddManuelPrintInfo,
    CalculateVolume,
    CalculateWeight,
    CalculatePrintTime,
    LoadGcodeFromOctoPrint,
    Calculate,

}
