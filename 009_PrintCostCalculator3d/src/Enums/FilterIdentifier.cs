/*
 * Names what a filter applies to, from events and calculations to storage items, valued 0 to 14.
 */
namespace PrintCostCalculator3d.Enums;

public enum FilterIdentifier
{
    Events,
    Calculation,
    Printer,
    Material,
    Workstep,
    Customer,
    MachineHourlyRate,
    Files,
    PrintServers,
    PrintServerFiles,
    Maintenance,
    Item,
    Storage,
    StorageLocation,
    StorageItem
}
