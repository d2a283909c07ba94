/*
 * Excel template write options, copied on assignment because this is a struct; start row and
 * column are strings.
 */
namespace PrintCostCalculator3d.Structs;

public struct ExcelWriteTemplateSettings
{
    public string StartRow;
    public string StartColumn;
    public int MaxRowsPerPage;
}
