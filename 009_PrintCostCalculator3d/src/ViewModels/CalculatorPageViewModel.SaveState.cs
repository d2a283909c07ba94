/*
 * These hooks run after the calculator's observable properties change, through the partial
 * On…Changed methods that CommunityToolkit.Mvvm generates. Each hook copies the new value into the
 * matching SettingsApp property and calls SaveSetting for it. This happens only when IsLoading is
 * false and the stored value differs from the new one. In the general group, SaveLastState must
 * also be true. Several filament and resin hooks also recompute a derived per-print-job cost from
 * two inputs. That recomputation sits outside the IsLoading check, so derived costs stay current
 * even while properties are being filled during loading.
 */
using TelmeNia.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Models.Settings;
using System.Text.Json;

namespace PrintCostCalculator3d.ViewModels
{
    partial class CalculatorPageViewModel
    {
        #region Properties

        #region Misc / General

        #region HandlingFee

        /// <summary>
        /// While IsLoading is true, nothing is written back, so assigning properties during a load
        /// triggers no saves. When SaveLastState is false, the fee changes only in the view model.
        /// </summary>
        partial void OnHandlingFeeChanged(double value)
        {
            if (IsLoading == false && SaveLastState)
            {
                // The double comparison is exact, so any nonzero difference, however small, causes
                // a write; an equal value skips SaveSetting.
                if (SettingsApp.Calculator_HandlingFee != value)
                {
                    SettingsApp.Calculator_HandlingFee = value;
                    // The lambda passed to SaveSetting names the property that was just assigned;
                    // its parameter is not used in the body.
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_HandlingFee);
                }
            }
        }

        #endregion

        #region ApplyCustomer

        /// <summary>
        /// The same pattern as the handling fee: persisted only when not loading, when
        /// SaveLastState is set and when the stored flag differs.
        /// </summary>
        partial void OnApplyCustomerChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ApplyCustomer != value)
                {
                    // The SettingsApp property is assigned before SaveSetting is called, so the
                    // save sees the new value.
                    SettingsApp.Calculator_ApplyCustomer = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyCustomer);
                }
            }
        }
        #endregion

        #region ApplyWorksteps

        /// <summary>
        /// This flag is only persisted here; no cost is recomputed in this hook.
        /// </summary>
        partial void OnApplyWorkstepsChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ApplyWorksteps != value)
                {
                    SettingsApp.Calculator_ApplyWorksteps = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyWorksteps);
                }
            }
        }
        #endregion

        #region ApplyEnhancedMarginSettings

        /// <summary>
        /// This flag is persisted under the IsLoading and SaveLastState conditions and is not
        /// otherwise acted on in this hook.
        /// </summary>
        partial void OnApplyEnhancedMarginSettingsChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ApplyEnhancedMarginSettings != value)
                {
                    SettingsApp.Calculator_ApplyEnhancedMarginSettings = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyEnhancedMarginSettings);
                }
            }
        }

        #endregion

        #region ApplyFailRate

        /// <summary>
        /// The fail-rate flag is persisted the same way; nothing derived depends on it in this
        /// hook.
        /// </summary>
        partial void OnApplyFailRateChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ApplyFailRate != value)
                {
                    SettingsApp.Calculator_ApplyFailRate = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyFailRate);
                }
            }
        }
        #endregion

        #region ApplyHandlingFee

        /// <summary>
        /// This persists whether the handling fee is applied. The fee amount itself is saved
        /// separately by OnHandlingFeeChanged.
        /// </summary>
        partial void OnApplyHandlingFeeChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ApplyHandlingFee != value)
                {
                    SettingsApp.Calculator_ApplyHandlingFee = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyHandlingFee);
                }
            }
        }

        #endregion

        #region ApplyMargin

        /// <summary>
        /// The margin flag is saved under the same two conditions as the other general settings.
        /// </summary>
        partial void OnApplyMarginChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ApplyMargin != value)
                {
                    SettingsApp.Calculator_ApplyMargin = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyMargin);
                }
            }
        }
        #endregion

        #region ApplyHandlingFeePerFile

        /// <summary>
        /// This persists the per-file handling-fee flag when it differs from the stored value.
        /// </summary>
        partial void OnApplyHandlingFeePerFileChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ApplyHandlingFeePerFile != value)
                {
                    SettingsApp.Calculator_ApplyHandlingFeePerFile = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyHandlingFeePerFile);
                }
            }
        }

        #endregion

        #region ExcludeWorkstepsFromMarginCalculation

        /// <summary>
        /// This is the first of the margin exclusion flags; each one is saved independently under
        /// the same guard.
        /// </summary>
        partial void OnExcludeWorkstepsFromMarginCalculationChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ExcludeWorkstepsFromMarginCalculation != value)
                {
                    SettingsApp.Calculator_ExcludeWorkstepsFromMarginCalculation = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ExcludeWorkstepsFromMarginCalculation);
                }
            }
        }

        #endregion

        #region ExcludeHandlingFeeFromMarginCalculation

        /// <summary>
        /// The handling-fee exclusion flag is persisted only if it differs from the stored value.
        /// </summary>
        partial void OnExcludeHandlingFeeFromMarginCalculationChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ExcludeHandlingFeeFromMarginCalculation != value)
                {
                    SettingsApp.Calculator_ExcludeHandlingFeeFromMarginCalculation = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ExcludeHandlingFeeFromMarginCalculation);
                }
            }
        }

        #endregion

        #region ExcludeMaterialCostsFromMarginCalculation

        /// <summary>
        /// The material-cost exclusion flag follows the same guard and save sequence.
        /// </summary>
        partial void OnExcludeMaterialCostsFromMarginCalculationChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ExcludeMaterialCostsFromMarginCalculation != value)
                {
                    SettingsApp.Calculator_ExcludeMaterialCostsFromMarginCalculation = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ExcludeMaterialCostsFromMarginCalculation);
                }
            }
        }

        #endregion

        #region ExcludePrinterCostsFromMarginCalculation

        /// <summary>
        /// The printer-cost exclusion flag is the last one guarded by SaveLastState in this group.
        /// </summary>
        partial void OnExcludePrinterCostsFromMarginCalculationChanged(bool value)
        {
            if (IsLoading == false && SaveLastState)
            {
                if (SettingsApp.Calculator_ExcludePrinterCostsFromMarginCalculation != value)
                {
                    SettingsApp.Calculator_ExcludePrinterCostsFromMarginCalculation = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ExcludePrinterCostsFromMarginCalculation);
                }
            }
        }

        #endregion

        #region ApplyProcedureSpecificAdditions

        /// <summary>
        /// This hook checks only IsLoading, so the value is saved even when SaveLastState is false;
        /// the filament and resin hooks below behave the same way.
        /// </summary>
        partial void OnApplyProcedureSpecificAdditionsChanged(bool value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculator_ApplyProcedureSpecificAdditions != value)
                {
                    SettingsApp.Calculator_ApplyProcedureSpecificAdditions = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_ApplyProcedureSpecificAdditions);
                }
            }
        }
        #endregion

        #endregion

        #region Filament

        #region NozzleWearCostsPerPrintJob

        /// <summary>
        /// This toggle is only persisted; the wear cost amount is recomputed by the two hooks that
        /// follow.
        /// </summary>
        partial void OnApplyNozzleWearCostsChanged(bool value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_ApplyNozzleWearCosts != value)
                {
                    SettingsApp.Calculation_Filament_ApplyNozzleWearCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_ApplyNozzleWearCosts);
                }
            }
            
        }

        /// <summary>
        /// When this hook runs, the generated setter has already stored the new value, so reading
        /// NozzleReplacementCosts below gives the same number as value.
        /// </summary>
        partial void OnNozzleReplacementCostsChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_NozzleReplacementCosts != value)
                {
                    SettingsApp.Calculation_Filament_NozzleReplacementCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_NozzleReplacementCosts);
                }
            }
            
            // The wear factor is a percentage of the replacement cost. For example, 20.0 at a
            // factor of 5 gives 20.0 × 0.05 = 1.0. A cost of zero or less yields 0.0.
            NozzleWearCostsPerPrintJob = NozzleReplacementCosts > 0.0
                                        ? NozzleReplacementCosts * (NozzleWearFactorPerPrintJob / 100.0)
                                        : 0.0;
        }

        /// <summary>
        /// This is the mirror of OnNozzleReplacementCostsChanged, so a change to either input
        /// recomputes the same derived cost.
        /// </summary>
        partial void OnNozzleWearFactorPerPrintJobChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_NozzleWearFactorPerPrintJob != value)
                {
                    SettingsApp.Calculation_Filament_NozzleWearFactorPerPrintJob = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_NozzleWearFactorPerPrintJob);
                }
            }

            // Only the replacement cost is checked here; the factor is used as given.
            if (NozzleReplacementCosts > 0.0)
                NozzleWearCostsPerPrintJob = NozzleReplacementCosts * (NozzleWearFactorPerPrintJob / 100.0);
            else
                NozzleWearCostsPerPrintJob = 0.0;
        }
        #endregion

        #region PrintSheetWearCostsPerPrintJob

        /// <summary>
        /// This toggle is persisted only; the print-sheet wear amount comes from the next two
        /// hooks.
        /// </summary>
        partial void OnApplyPrintSheetWearCostsChanged(bool value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_ApplyPrintSheetWearCosts != value)
                {
                    SettingsApp.Calculation_Filament_ApplyPrintSheetWearCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_ApplyPrintSheetWearCosts);
                }
            }
            
        }

        /// <summary>
        /// The new cost is saved first; the derived per-job cost is then updated even during
        /// loading.
        /// </summary>
        partial void OnPrintSheetReplacementCostsChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_PrintSheetReplacementCosts != value)
                {
                    SettingsApp.Calculation_Filament_PrintSheetReplacementCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_PrintSheetReplacementCosts);
                }
            }
            
            // For example, a sheet costing 30.0 with a factor of 2 gives 30.0 × 0.02 = 0.6 per
            // print job. A cost of zero or less gives 0.0.
            PrintSheetWearCostsPerPrintJob = PrintSheetReplacementCosts > 0.0
                                        ? PrintSheetReplacementCosts * (PrintSheetWearFactorPerPrintJob / 100.0)
                                        : 0.0;
        }

        /// <summary>
        /// The factor counterpart runs the same formula, so the derived value is consistent
        /// whichever input changed last.
        /// </summary>
        partial void OnPrintSheetWearFactorPerPrintJobChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_PrintSheetWearFactorPerPrintJob != value)
                {
                    SettingsApp.Calculation_Filament_PrintSheetWearFactorPerPrintJob = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_PrintSheetWearFactorPerPrintJob);
                }
            }
            
            if (PrintSheetReplacementCosts > 0.0)
                PrintSheetWearCostsPerPrintJob = PrintSheetReplacementCosts * (PrintSheetWearFactorPerPrintJob / 100.0);
            else
                PrintSheetWearCostsPerPrintJob = 0.0;
        }

        #endregion

        #region MultiMaterialChangeCostsPerPrintJob

        /// <summary>
        /// This flag is only persisted; the change costs are computed by the following two hooks.
        /// </summary>
        partial void OnApplyMultiMaterialCostsChanged(bool value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_ApplyMultiMaterialCosts != value)
                {
                    SettingsApp.Calculation_Filament_ApplyMultiMaterialCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_ApplyMultiMaterialCosts);
                }
            }
        }

        /// <summary>
        /// The per-job cost is the number of changes times the cost per change. For example, 3
        /// changes at 0.25 gives 0.75.
        /// </summary>
        partial void OnMultiMaterialChangeCostsChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_MultiMaterialChangeCosts != value)
                {
                    SettingsApp.Calculation_Filament_MultiMaterialChangeCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_MultiMaterialChangeCosts);
                }
            }
            
            // Only the change count is tested. When it is zero or less, the result is 0.0 whatever
            // the cost per change is.
            if (MultiMaterialChangesPerPrint > 0.0)
                MultiMaterialChangeCostsPerPrintJob = MultiMaterialChangesPerPrint * value;
            else
                MultiMaterialChangeCostsPerPrintJob = 0.0;
        }

        /// <summary>
        /// This hook computes the same product as OnMultiMaterialChangeCostsChanged, with value
        /// standing for the change count instead of the cost.
        /// </summary>
        partial void OnMultiMaterialChangesPerPrintChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_MultiMaterialChangesPerPrint != value)
                {
                    SettingsApp.Calculation_Filament_MultiMaterialChangesPerPrint = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_MultiMaterialChangesPerPrint);
                    
                }
            }
            // The test reads the property, which already holds value, so the two are
            // interchangeable here.
            if (MultiMaterialChangesPerPrint > 0.0)
                MultiMaterialChangeCostsPerPrintJob = MultiMaterialChangeCosts * value;
            else
                MultiMaterialChangeCostsPerPrintJob = 0.0;
        }

        /// <summary>
        /// This flag is persisted only; no cost is derived from it in this hook.
        /// </summary>
        partial void OnMultiMaterialAllSelectetMaterialsAreUsedChanged(bool value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed != value)
                {
                    SettingsApp.Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed);
                }
            }
        }
        #endregion
        

        #endregion

        #region Resin

        #region Gloves

        /// <summary>
        /// The gloves toggle is only saved; glove costs are derived by the hooks below.
        /// </summary>
        partial void OnApplyResinGlovesCostsChanged(bool value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Resin_ApplyGlovesCosts != value)
                {
                    SettingsApp.Calculation_Resin_ApplyGlovesCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Resin_ApplyGlovesCosts);
                }
            }
        }

        /// <summary>
        /// The gloves-per-job count is saved, and the cost is then recomputed from the current
        /// CostPerGlove.
        /// </summary>
        partial void OnGlovesPerPrintJobChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Resin_GlovesPerPrintJob != value)
                {
                    SettingsApp.Calculation_Resin_GlovesPerPrintJob = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Resin_GlovesPerPrintJob);
                }
            }
            // There is no positivity check here. For example, 2 gloves at 0.10 each gives 0.20,
            // and a count of 0 gives 0.
            GloveCostsPerPrintJob = value * CostPerGlove;
        }

        /// <summary>
        /// Both package inputs feed CostPerGlove, which in turn drives GloveCostsPerPrintJob
        /// through OnCostPerGloveChanged.
        /// </summary>
        partial void OnGlovesInPackageChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Resin_GlovesInPackage != value)
                {
                    SettingsApp.Calculation_Resin_GlovesInPackage = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Resin_GlovesInPackage);
                }
            }
            
            // Requiring both inputs to be positive avoids dividing by zero. For example, a price
            // of 10.0 for 100 gloves gives 0.10 per glove; a count of 0 gives 0.0.
            CostPerGlove = GlovesPackagePrice > 0.0 && GlovesInPackage > 0.0 ? GlovesPackagePrice / GlovesInPackage : 0.0;

        }

        /// <summary>
        /// This is the price counterpart; it saves the price and recomputes CostPerGlove with the
        /// same formula.
        /// </summary>
        partial void OnGlovesPackagePriceChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Resin_GlovesPackagePrice != value)
                {
                    SettingsApp.Calculation_Resin_GlovesPackagePrice = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Resin_GlovesPackagePrice);
                }
            }
            
            CostPerGlove = GlovesPackagePrice > 0.0 && GlovesInPackage > 0.0 ? GlovesPackagePrice / GlovesInPackage : 0.0;
        }

        /// <summary>
        /// CostPerGlove is derived and not persisted here. Its change finishes the chain from
        /// package price or count to GloveCostsPerPrintJob, and it runs only when the generated
        /// setter sees a different value.
        /// </summary>
        partial void OnCostPerGloveChanged(double value)
        {
            GloveCostsPerPrintJob = value*GlovesPerPrintJob;
        }

        #endregion

        #region Filter

        /// <summary>
        /// The filter toggle is only persisted; no cost is recomputed in this hook.
        /// </summary>
        partial void OnApplyResinFilterCostsChanged(bool value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Resin_ApplyFilterCosts != value)
                {
                    SettingsApp.Calculation_Resin_ApplyFilterCosts = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Resin_ApplyFilterCosts);
                }
            }
        }

        /// <summary>
        /// The filter count is saved, and the per-job filter cost is then recomputed.
        /// </summary>
        partial void OnFiltersPerPrintJobChanged(double value)
        {
            if (IsLoading == false)
            {
                if (SettingsApp.Calculation_Resin_FiltersPerPrintJob != value)
                {
                    SettingsApp.Calculation_Resin_FiltersPerPrintJob = value;
                    SettingsApp.SaveSetting((setting) => SettingsApp.Calculation_Resin_FiltersPerPrintJob);
                }
            }
            
            // The cost is CostPerFilter multiplied by the new count, with no range check. For
            // example, 0.5 per filter and 2 filters gives 1.0.
            FilterCostsPerPrintJob = CostPerFilter*value;
        }


        #endregion
        #endregion
        #endregion

    }
}
