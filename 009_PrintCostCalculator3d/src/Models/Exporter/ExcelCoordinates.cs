using CommunityToolkit.Mvvm.ComponentModel;

namespace PrintCostCalculator3d.Models.Exporter
{
    /// <summary>
    /// Represents Excel cell coordinates using column letters and row numbers.
    /// </summary>
    public partial class ExcelCoordinates : ObservableObject
    {
        /// <summary>
        /// Gets or sets the column label (e.g. "A", "B").
        /// </summary>
        [ObservableProperty]
        public partial string Column { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the row number.
        /// </summary>
        [ObservableProperty]
        public partial int Row { get; set; }

        /// <summary>
        /// Returns a colon-separated string representation (e.g. "A:1").
        /// </summary>
        /// <returns>Formatted coordinate string.</returns>
        public override string ToString()
        {
            // Joins with a colon, so Column "B" and Row 12 give "B:12", not the spreadsheet form
            // "B12"; a Row left at its default of 0 gives "B:0".
            return $"{this.Column}:{this.Row}";
        }
    }
}
