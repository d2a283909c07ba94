/*
 * Print file input choices All, Manual and PrintServer, valued 0 to 2.
 */
namespace PrintCostCalculator3d.Enums;

public enum PrintFileInputMethod
{
    All,
    Manual,
    PrintServer
}
