using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Resources.Localization;

using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.Models.Exporter;

/// <summary>
/// All supported export fields
/// </summary>
public partial class ExporterTemplate : ObservableObject
{
    #region Properties

        #region Class variables

        /// <summary>
        /// Unique identifier
        /// </summary>
        [ObservableProperty]
        private System.Guid id;

        /// <summary>
        /// Template name
        /// </summary>
        [ObservableProperty]
        private string name = string.Empty;

        /// <summary>
        /// True if this is the default export field layout
        /// </summary>
        [ObservableProperty]
        private bool isDefault;

        /// <summary>
        /// Which Excel file
        /// </summary>
        [ObservableProperty]
        private ExporterTarget exporterTarget;

        /// <summary>
        /// Full path and filename
        /// </summary>
        [ObservableProperty]
        private string templatePath = string.Empty;

        /// <summary>
        /// Export field descriptions
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ExporterSettings> settings = [];

        #endregion Class variables

    #endregion Properties

    #region Constructor

    /// <summary>
    /// Class initialisation
    /// </summary>
    public ExporterTemplate() : base()
    {
        // A new Guid is generated per instance. Copying a template this way gives a distinct
        // identity, and any stored Id assigned afterwards replaces it.
        Id = System.Guid.NewGuid();
    }

    #endregion Constructor

    #region Methods

    /// <inheritdoc />
    public override string ToString()
    {
        // The brackets are always written. A non-default template named "Basic" shows as "Basic
        // []", while a default one shows the localised Default text inside the brackets.
        return Name + " [" + (IsDefault ? Strings.Default : string.Empty) + "]";
    }

    #endregion Methods
}
