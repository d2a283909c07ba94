/*
 * Backs a settings page whose commands wipe stored app data. One command restores the default
 * settings, and each of the others empties one collection exposed by the base view model. Every
 * command follows the same sequence: mark the page busy, ask for confirmation, and on Reset change
 * the data and report the result. Exceptions are logged and swallowed, and the busy flag is
 * cleared once the try/catch is done.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Settings;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCalculatorClearPageViewModel : AppViewModel
    {
        #region Constructor
        /// <summary>
        /// Receives the dispatcher and service provider, forwards them to the base class and keeps
        /// them for the commands, which pass Dispatcher to SetBusyAsync.
        /// </summary>
        public SettingsCalculatorClearPageViewModel(
            IDispatcher dispatcher,
            IServiceProvider provider) : base(dispatcher, provider)
        {
            // These properties are set here because every command below reads Dispatcher when
            // toggling the busy state.
            Dispatcher = dispatcher;
            Provider = provider;
            // The lists each command clears and counts are the app's loaded data.
            UpdateFromInstanceData();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Unlike the other commands, this one changes no collection directly and reports no count;
        /// it hands the whole reset to SettingsApp.
        /// </summary>
        [RelayCommand]
        async Task ClearAllSettings()
        {
            try
            {
                // Busy is raised before the confirmation dialog, so the page stays busy while the
                // user decides.
                await SetBusyAsync(true, Dispatcher);
                // The dialog has an accept and a cancel button, and only Reset returns true; Close
                // or a dismissed dialog returns false, so nothing changes and the code falls
                // through to clearing the busy flag.
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    // Called with two null arguments and not marshalled through DispatchManager,
                    // unlike the collection resets below.
                    SettingsApp.LoadDefaultSettings(null, null);
                    // The success dialog has only an OK button, so its result is not checked.
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogAllSettingsResetSuccessfullyHeadline,
                        Resources.Localization.Strings.DialogAllSettingsResetSuccessfullyContent,
                        Resources.Localization.Strings.OK);
                }
            }
            catch (Exception exc)
            {
                // A failure in a dialog or in the reset is only logged, and the user sees no error
                // message; the command still finishes normally.
                EventLogger.EventManager.Instance.LogError(exc);
            }
            // Placed after the try/catch, so the busy flag is cleared whether the user confirmed,
            // declined, or an exception was logged.
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// The first of the single-collection resets, all built the same way: confirm, count,
        /// replace with an empty collection, and report the count.
        /// </summary>
        [RelayCommand]
        async Task ClearPrinters()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    // The count is taken before clearing, because after the assignment
                    // Printers.Count would be 0. With 5 printers loaded, the message reports 5.
                    int count = Printers.Count;
                    // The assignment runs through DispatchManager and is awaited, so the success
                    // dialog opens only after the property has been replaced.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // Assigns a new empty collection instead of calling Clear on the old one.
                        // Code that still holds the previous instance keeps its items.
                        Printers = [];
                    });
                    // The localized template receives the localized name of the list and the count
                    // captured earlier, in that order.
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.Printers,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same sequence as ClearPrinters, applied to Customers.
        /// </summary>
        [RelayCommand]
        async Task ClearCustomers()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    // Must be read before the dispatch, or the reported number would be the
                    // emptied count of 0.
                    int count = Customers.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Customers = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.Customers,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same sequence, applied to Materials.
        /// </summary>
        [RelayCommand]
        async Task ClearMaterials()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    // Captured before the replacement for the same reason as in the other
                    // commands; an empty list gives a count of 0 and still shows the success
                    // dialog.
                    int count = Materials.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Materials = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.Materials,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same sequence, applied to Worksteps.
        /// </summary>
        [RelayCommand]
        async Task ClearWorksteps()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    int count = Worksteps.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Worksteps = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.Worksteps,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Empties WorkstepCategories, but the message labels them with the shorter Categories
        /// string.
        /// </summary>
        [RelayCommand]
        async Task ClearWorkstepCategories()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    int count = WorkstepCategories.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // Only the category list is replaced; Worksteps is left as it is, even if
                        // its items refer to these categories.
                        WorkstepCategories = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.Categories,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same sequence, applied to the stored Calculations.
        /// </summary>
        [RelayCommand]
        async Task ClearCalculations()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    int count = Calculations.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Calculations = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.Calculations,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same sequence, applied to CustomAdditions.
        /// </summary>
        [RelayCommand]
        async Task ClearCustomAdditions()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    int count = CustomAdditions.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        CustomAdditions = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.CustomAdditions,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same sequence, applied to Manufacturers. Printers and Materials are left unchanged.
        /// </summary>
        [RelayCommand]
        async Task ClearManufacturers()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    int count = Manufacturers.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Manufacturers = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.Manufacturers,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// The command name, the property HourlyMachineRates and the label MachineHourlyRate all
        /// name the same collection in different ways.
        /// </summary>
        [RelayCommand]
        async Task ClearMachineHourRates()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                Resources.Localization.Strings.DialogResetHeadline,
                Resources.Localization.Strings.DialogResetContent,
                Resources.Localization.Strings.Reset,
                Resources.Localization.Strings.Close))
                {
                    // Taken before the dispatch, so the dialog shows how many rates were removed
                    // rather than 0.
                    int count = HourlyMachineRates.Count;
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        HourlyMachineRates = [];
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogSettingsResetSuccessfullyHeadline,
                        string.Format(Resources.Localization.Strings.DialogSettingsResetSuccessfullyFormatedContent,
                            Resources.Localization.Strings.MachineHourlyRate,
                            count),
                        Resources.Localization.Strings.OK
                    );
                }
            }
            catch (Exception exc)
            {
                // Logged like every other command; a failed clear leaves the previous collection
                // in place only if the exception came before the assignment ran.
                EventLogger.EventManager.Instance.LogError(exc);
            }
            // Runs outside the try, so the page leaves the busy state even when the confirmation
            // was declined.
            await SetBusyAsync(false, Dispatcher);
        }

        #endregion
    }
}
