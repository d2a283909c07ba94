/*
 * Turns calculations into a one-sheet Excel workbook: a bold header row, one row per calculation
 * with its costs grouped by attribute type, an optional SUM totals row, and a currency format over
 * the cost columns. The workbook is then written to memory and passed to the platform's save
 * dialog. Entries that are not yet calculated are computed on the way, which changes those
 * objects.
 */
using ClosedXML.Excel;
using CommunityToolkit.Maui.Storage;
using PrintCostCalculator3d.Resources.Localization;
using System.Globalization;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Syncfusion
{
    /// <summary>
    /// Writes calculations to an Excel workbook (ClosedXML) and lets the user save it.
    /// </summary>
    public static class ExcelHandler
    {
        #region Export
        /// <summary>
        /// One row per calculation: name, customer, quantity, print time and the cost groups with the total.
        /// With <paramref name="addTotalsRow"/> a last row sums the quantities and costs of all rows.
        /// </summary>
        public static async Task<FileSaverResult?> ExportCaclulationsAsync(IEnumerable<Calculation3dEnhanced> calculations, string fileName, CultureInfo? culture, bool addTotalsRow = true)
        {
            // Only this culture's currency symbol is used, in the cost columns' number format.
            culture ??= CultureInfo.CurrentCulture;
            using XLWorkbook workbook = new();
            IXLWorksheet sheet = workbook.Worksheets.Add(Strings.Calculations);
            string[] headers = [Strings.Name, Strings.Customer, Strings.Quantity, Strings.PrintingTime, Strings.Material, Strings.Printer, Strings.Worksteps, Strings.Items, Strings.CustomAdditions, Strings.HandlingFee, Strings.Margin, Strings.Tax, Strings.Total];
            for (int c = 0; c < headers.Length; c++)
                sheet.Cell(1, c + 1).Value = headers[c];
            sheet.Row(1).Style.Font.Bold = true;

            // The symbol is quoted so Excel shows it as literal text before a number with
            // thousands separators and two decimals, e.g. 1234.5 as $ 1,234.50.
            string currency = $"\"{culture.NumberFormat.CurrencySymbol}\" #,##0.00";
            // Row 1 holds the headers; after the loop, row is the last data row, so it stays 1
            // when there are no calculations.
            int row = 1;
            foreach (Calculation3dEnhanced calculation in calculations)
            {
                if (!calculation.IsCalculated) calculation.CalculateCosts();
                List<Calculation3dChartItem> costs = calculation.GetAllCosts();
                // Adds up every cost item whose type is in the list; a type with no items adds 0.
                double Sum(params CalculationAttributeType[] types) => costs.Where(c => types.Contains(c.AttributeType)).Sum(c => c.Value);
                row++;
                sheet.Cell(row, 1).Value = calculation.Name;
                sheet.Cell(row, 2).Value = calculation.Customer?.FullName ?? string.Empty;
                sheet.Cell(row, 3).Value = calculation.TotalQuantity;
                sheet.Cell(row, 4).Value = calculation.TotalPrintTime;
                sheet.Cell(row, 5).Value = Sum(CalculationAttributeType.Material);
                sheet.Cell(row, 6).Value = Sum(CalculationAttributeType.Machine, CalculationAttributeType.Energy);
                sheet.Cell(row, 7).Value = Sum(CalculationAttributeType.Workstep);
                sheet.Cell(row, 8).Value = Sum(CalculationAttributeType.AdditionalItem);
                sheet.Cell(row, 9).Value = Sum(CalculationAttributeType.CustomAddition, CalculationAttributeType.ProcedureSpecific);
                sheet.Cell(row, 10).Value = Sum(CalculationAttributeType.HandlingFee);
                sheet.Cell(row, 11).Value = Sum(CalculationAttributeType.Percentage_Margin);
                sheet.Cell(row, 12).Value = Sum(CalculationAttributeType.Percentage_Tax);
                sheet.Cell(row, 13).Value = calculation.TotalCosts;
            }
            // With no data rows there is nothing to sum, so no totals row is written.
            if (addTotalsRow && row > 1)
            {
                sheet.Cell(row + 1, 1).Value = Strings.Total;
                // Sums start at the quantity column, e.g. three calculations fill rows 2 to 4 and
                // give C5 = SUM(C2:C4).
                foreach (int column in new[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 })
                    sheet.Cell(row + 1, column).FormulaA1 = $"SUM({sheet.Cell(2, column).Address}:{sheet.Cell(row, column).Address})";
                sheet.Row(row + 1).Style.Font.Bold = true;
            }
            // Spans row 2 to row + 1, so the totals row gets the currency format too; quantity and
            // print time stay unformatted.
            sheet.Range(2, 5, row + 1, 13).Style.NumberFormat.Format = currency;
            sheet.Columns().AdjustToContents();

            using MemoryStream stream = new();
            workbook.SaveAs(stream);
            // Rewinds so the saver reads the workbook from its start, not from the end SaveAs
            // left.
            stream.Position = 0;
            return await FileSaver.Default.SaveAsync(fileName, stream, CancellationToken.None);
        }
        #endregion
    }
}
