using CommunityToolkit.Mvvm.ComponentModel;

namespace PrintCostCalculator3d.Models.Exporter;

/// <summary>
/// Export field settings
/// </summary>
public partial class ExporterSettings : ObservableObject
{
    #region Properties

        #region Class variables

        /// <summary>
        /// Unique identifier
        /// </summary>
        [ObservableProperty]
        private System.Guid id;

        /// <summary>
        /// Workbooks worksheet where template is placed
        /// </summary>
        [ObservableProperty]
        private string workSheetName = string.Empty;

        /// <summary>
        /// Excel coordinates
        /// </summary>
        [ObservableProperty]
        private ExcelCoordinates coordinates;

        /// <summary>
        /// Kind of Excel field
        /// </summary>
        [ObservableProperty]
        private ExporterAttribute attribute;

        #endregion Class variables

    #endregion Properties

    #region Constructor

    /// <summary>
    /// Class initialization
    /// </summary>
    public ExporterSettings() : base ()
    {
        // Identity is a fresh Guid per instance. Placements loaded from storage keep equality only
        // if their stored Id overwrites this one.
        Id = System.Guid.NewGuid();
    }

    #endregion Constructor

    #region Methods

    /// <inheritdoc />
    public override string ToString ()
    {
        // Null coordinates or attribute give empty parts rather than an exception. For example, a
        // null attribute with column "B", row 4 and sheet "Sheet1" yields " (B:4@Sheet1)".
        return $"{Attribute?.Property} ({Coordinates?.Column}:{Coordinates?.Row}@{WorkSheetName})";
    }

    /// <summary>
    /// Comparison method
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>True if Ids match</returns>
    public override bool Equals (object? obj)
    {
        // Two placements with the same sheet, cell and attribute are still unequal unless their
        // Ids match.
        return obj is ExporterSettings settings ? Id.Equals (settings.Id) : false;
    }

    /// <summary>
    /// Cast required to avoid warning
    /// </summary>
    /// <returns>Internal hashcode</returns>
    public override int GetHashCode ()
    {
        // The hash uses the same Id as Equals, so the two stay consistent.
        return Id.GetHashCode ();
    }

    #endregion Methods
}
