/*
 * Lets the user type a new quantity or duration for a workstep usage or a 3D item usage passed in
 * as the command parameter, and writes the parsed number back. A busy flag is raised first and
 * cleared at the end, with errors logged in between. In demo mode a notice is shown instead and
 * nothing is edited. A cancelled or unparsable entry leaves the usage unchanged.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TelmeNia.Print3d.Core.Enums;
using System.Linq.Expressions;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculatorPageViewModel : AppViewModel
    {
        #region RelayCommands




        /// <summary>
        /// The generated command passes the bound object as parameter; only WorkstepUsage and
        /// Item3dUsage are handled.
        /// </summary>
        [RelayCommand]
        public async Task EditQuantityItem(object parameter)
        {
            // The busy state is cleared at the end; because the catch below swallows every
            // exception, that reset is still reached after a failure inside the try.
            await SetBusyAsync(true, Dispatcher);
            try
            {
                // Demo mode and a null parameter both lead to the alert in the else branch.
                if (!IsDemoModeOn && parameter is not null)
                {
                    string? quantity = "0";
                    string? name = string.Empty;
                    switch (parameter)
                    {
                        case WorkstepUsage workstep:
                            quantity = "0";
                            name = workstep.Workstep?.Name;
                            // Picks the label shown in the prompt: Duration for time-based
                            // parameters, Quantity otherwise, including when UsageParameter is
                            // null.
                            bool isDuration = workstep.UsageParameter?.ParameterType == WorkstepUsageParameterType.Time;
                            // The prompt starts empty, so the user always enters a fresh value.
                            string? quantityWorkstep = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                                Strings.DialogEnterValueHeadline,
                                string.Format(Strings.DialogEnterValueFormatedContent, isDuration ? Strings.Duration : Strings.Quantity),
                                accept: Strings.OK, cancel: Strings.Cancel, placeholder: null,
                                maxLength: -1, keyboard: Keyboard.Numeric,
                                initialValue: null);
                            quantity = quantityWorkstep;
                            await DispatchManager.Instance.DispatchAsync(async () =>
                            {
                                // Cancel returns null and skips the update; the text is parsed
                                // with the current culture, so "2,5" under a comma-decimal culture
                                // gives 2.5.
                                if (quantity != null && double.TryParse(quantity, System.Globalization.CultureInfo.CurrentCulture, out double result))
                                {
                                    // A new parameter object replaces the old one and keeps its
                                    // type, or falls back to Quantity when there was none.
                                    workstep.UsageParameter = new WorkstepUsageParameter()
                                    {
                                        Value = result,
                                        ParameterType = workstep.UsageParameter?.ParameterType ?? WorkstepUsageParameterType.Quantity
                                    };
                                    // nameof yields "UsageParameter", and the notification is
                                    // raised on this view model.
                                    OnPropertyChanged(nameof(workstep.UsageParameter));
                                }
                            });
                            break;
                        case Item3dUsage item:
                            // The current quantity pre-fills the prompt so the user can edit it.
                            quantity = $"{item.Quantity}";
                            name = item.Item?.Name;
                            string? quantityItem = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                                Strings.DialogEnterValueHeadline,
                                string.Format(Strings.DialogEnterValueFormatedContent, Strings.Quantity),
                                accept: Strings.OK, cancel: Strings.Cancel, placeholder: null,
                                maxLength: -1, keyboard: Keyboard.Numeric,
                                initialValue: quantity);
                            quantity = quantityItem;
                            await DispatchManager.Instance.DispatchAsync(async () =>
                            {
                                // This entry is parsed with the invariant culture, so "1.5" gives
                                // 1.5.
                                if (quantity != null && double.TryParse(quantity, System.Globalization.CultureInfo.InvariantCulture, out double result))
                                {
                                    item.Quantity = result;
                                }
                            });
                            break;
                        // Thrown inside the try, so it ends up logged rather than reaching the
                        // caller.
                        default: throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
                    }
                }
                else
                {
                    // Informs the user that editing is unavailable; no value is changed.
                    await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogActionNotAvailableInDemoModeHeadline,
                        Strings.DialogActionNotAvailableInDemoModeContent,
                        Strings.Close,
                        null);
                }
            }
            catch (Exception exc)
            {
                // Failures from the prompt, parsing path or an unknown parameter type end here.
                EventManager.Instance.LogError(exc);
            }
            // Runs on both the success and the logged-error paths.
            await SetBusyAsync(false, Dispatcher);
        }



        #endregion
    }
}
