/*
 * Replaces internal cost element names on chart items with localized display labels.
 * TranslateCostElementNames matches each lowercased name against a fixed set of keys. Names it
 * doesn't recognize keep their text and get the localized attribute type appended through
 * GetTranslatetCalculationAttribute. Items are renamed in place, so the returned list holds the
 * same objects as the input.
 */
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.Core.Utilities;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.Utilities
{
    public static class ChartElementTranslator
    {
        /// <summary>
        /// On any exception, such as a null source, the error is logged and source itself is
        /// returned. Items processed before the failure already carry their new names.
        /// </summary>
        public static List<Calculation3dChartItem> TranslateCostElementNames(this List<Calculation3dChartItem> source)
        {
            List<Calculation3dChartItem> items = [];
            try
            {
                foreach (var item in source)
                {
                    // Lowercasing makes the match case-insensitive: both "Margin" and "MARGIN"
                    // become "margin" and pick Strings.Margin.
                    string? workedValue = item.Name?.ToLower();
                    if (string.IsNullOrEmpty(workedValue))
                    {
                        // Items with a null or empty name pass through unchanged rather than
                        // getting an attribute suffix.
                        items.Add(item);
                        continue;
                    }
                    // For unknown names the original casing is kept, so an item named "PLA Red"
                    // with AttributeType Material becomes "PLA Red (" + Strings.Material + ")".
                    // The key "machine" maps to Strings.Printer, unlike the Machine attribute type
                    // below. Because names are overwritten, running this again on the same items
                    // feeds the localized labels back in as keys.
                    item.Name = workedValue switch
                    {
                        "handlingfee" => Resources.Localization.Strings.HandlingFee,
                        "margin" => Resources.Localization.Strings.Margin,
                        "tax" => Resources.Localization.Strings.Tax,
                        "all" => Resources.Localization.Strings.All,
                        "customaddition" => Resources.Localization.Strings.CustomAdditions,
                        "fixcost" => Resources.Localization.Strings.FixedCosts,
                        "material" => Resources.Localization.Strings.Material,
                        "procedurespecificaddition" => Resources.Localization.Strings.ProcedureSpecific,
                        "energy" => Resources.Localization.Strings.Energy,
                        "machine" => Resources.Localization.Strings.Printer,
                        "workstep" => Resources.Localization.Strings.Worksteps,
                        "minpowderneeded" => Resources.Localization.Strings.MinPowderNeeded,
                        "glovecosts" => Resources.Localization.Strings.GloveCosts,
                        "curingcosts" => Resources.Localization.Strings.CuringCosts,
                        "washingcosts" => Resources.Localization.Strings.WashingCosts,
                        "filtercosts" => Resources.Localization.Strings.FilterCosts,
                        "nozzlewearcosts" => Resources.Localization.Strings.NozzleWearCosts,
                        "printsheetwearcosts" => Resources.Localization.Strings.PrintSheetWearCosts,
                        "plaincosts" => Resources.Localization.Strings.PlainCosts,
                        _ => item.Name + " (" + GetTranslatetCalculationAttribute(item.AttributeType) + ")",
                    };
                    items.Add(item);
                }
                return items;
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
                return source;
            }
        }

        /// <summary>
        /// Maps an attribute type to its localized label. Any enum value not listed falls back to
        /// its member name via ToString.
        /// </summary>
        public static string GetTranslatetCalculationAttribute(CalculationAttributeType type) =>
            type switch
            {
                CalculationAttributeType.All => Resources.Localization.Strings.All,
                CalculationAttributeType.Machine => Resources.Localization.Strings.Machine,
                CalculationAttributeType.Material => Resources.Localization.Strings.Material,
                CalculationAttributeType.Energy => Resources.Localization.Strings.Energy,
                CalculationAttributeType.Workstep => Resources.Localization.Strings.Workstep,
                CalculationAttributeType.Margin => Resources.Localization.Strings.Margin,
                CalculationAttributeType.Tax => Resources.Localization.Strings.Tax,
                CalculationAttributeType.CustomAddition => Resources.Localization.Strings.CustomAddition,
                CalculationAttributeType.FixCost => Resources.Localization.Strings.FixCost,
                CalculationAttributeType.ProcedureSpecific => Resources.Localization.Strings.ProcedureSpecific,
                CalculationAttributeType.AdditionalItem => Resources.Localization.Strings.AdditionalItem,
                _ => type.ToString(),
            };
    }    
}
