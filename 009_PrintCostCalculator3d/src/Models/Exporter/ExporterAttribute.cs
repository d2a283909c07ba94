/*
 * Describes the kinds of field an Excel export can fill, as observable objects, with a shared
 * static catalog. The catalog starts with fourteen entries: one for the list target and thirteen
 * for single values. Each instance gets its own Guid when it is built. Equality and hashing go by
 * that Guid alone, so two entries with the same Property and Target are still different objects.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Enums;

using System.Collections.Generic;

namespace PrintCostCalculator3d.Models.Exporter;

/// <summary>
/// A field in an Excel export with its properties
/// </summary>
public partial class ExporterAttribute : ObservableObject
{
    #region Properties

        #region Static

        /// <summary>
        /// Global list of supported attributes
        /// </summary>
        public static List<ExporterAttribute> Attributes { get; set; } = [
            new ()
            {
                // In the starting catalog, this is the only entry whose Target is List. All the
                // rest use Single.
                Target = ExporterTarget.List,
                Property = ExporterProperty.CalculationList
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationFailrate
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationMargin
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationMaterial
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPriceEnergy
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPriceHandling
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPricePrinter
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPriceMaterial
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPriceTax
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPriceTotal
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPriceWorksteps
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPrinter
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationPrintTime
            },

            new ()
            {
                Target = ExporterTarget.Single,
                Property = ExporterProperty.CalculationQuantity
            }
        ];

    #endregion Static

        #region Class variables

        /// <summary>
        /// Unique identifier
        /// </summary>
        [ObservableProperty]
        private System.Guid id;

        /// <summary>
        /// Field type
        /// </summary>
        [ObservableProperty]
        private ExporterProperty property;

        /// <summary>
        /// Field belongs to which usage
        /// </summary>
        [ObservableProperty]
        private ExporterTarget target;

        #endregion Class variables

    #endregion Properties

    #region Constructor

    /// <summary>
    /// Class initialisation
    /// </summary>
    public ExporterAttribute() : base()
    {
        // Each construction gets a new Guid, so an attribute built later with the same Property
        // never equals the catalog entry. It only matches when the generated Id setter copies the
        // Id over afterwards.
        Id = System.Guid.NewGuid();
    }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// String conversion
    /// </summary>
    /// <returns>The fields type</returns>
    public override string ToString()
    {
        // The display text is just the enum member name, for example "CalculationMargin". Target
        // is left out, so entries that differ only by Target show the same text.
        return Property.ToString();
    }

    /// <summary>
    /// Comparator method
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>True if ids are identical</returns>
    public override bool Equals(object? obj)
    {
        // The type pattern makes null and non-attribute objects return false. Property and Target
        // play no part in the comparison.
        return obj is ExporterAttribute attribute ? Id.Equals(attribute.Id) : false;
    }

    /// <summary>
    /// Cast required to avoid warning
    /// </summary>
    /// <returns>Internal hashcode</returns>
    public override int GetHashCode()
    {
        // The hash is taken from Id to stay consistent with Equals. Changing Id through its setter
        // while the object is in a hash set or used as a dictionary key would leave it filed under
        // the old hash.
        return Id.GetHashCode();
    }

    #endregion Methods
}
