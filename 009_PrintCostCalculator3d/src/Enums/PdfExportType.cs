/*
 * Two kinds of PDF export: Default is 0 and Customer is 1.
 */
namespace PrintCostCalculator3d.Enums;

public enum PdfExportType
{
    Default,
    Customer
}
