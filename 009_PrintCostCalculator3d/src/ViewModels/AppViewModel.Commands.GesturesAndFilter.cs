/*
 * Turns list-view gestures, filter buttons and file or preset choices into actions on the shared
 * AppViewModel, mostly by showing a localized action sheet and comparing the chosen label against
 * the same localized strings. Depending on the choice, the work goes to EditItem, DeleteItem and
 * the workstep editors, or to modal pages opened through ShellNavigator with keyed parameters.
 * Each command raises the busy flag first and lowers it after its try/catch, so a logged exception
 * still clears it. The rest of the file loads the last-used ids from settings, applies user
 * changes through the dispatcher and combines the loading flags.
 */
using TelmeNia.API.Moonraker;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.Input;
using Firebase.Auth;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.ListView;
using ItemTappedEventArgs = Syncfusion.Maui.ListView.ItemTappedEventArgs;
using SwipeEndedEventArgs = Syncfusion.Maui.ListView.SwipeEndedEventArgs;
using SwipeDirection = Syncfusion.Maui.ListView.SwipeDirection;
using System.Collections.ObjectModel;
using TelmeNia.Shared.Core.NavigationManager;
using Microsoft.Maui.Devices;

namespace PrintCostCalculator3d.ViewModels;

public partial class AppViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// The RelayCommand attribute makes the toolkit generate an ActionFromHoldCommand property,
    /// which the view binds the list view's long-press event to.
    /// </summary>
    [RelayCommand]
    protected async Task ActionFromHold(object parameter)
    {
        try
        {
            // Any other argument type returns here, before the busy flag is raised, so the reset
            // at the end is not needed and does not run.
            if (parameter is not ItemLongPressEventArgs item)
                return;

            await SetBusyAsync(true, Dispatcher);
            string action;
            // Dispatches on the runtime type of the pressed row, and each type gets its own set of
            // options; a row of any unlisted type shows no sheet.
            switch (item.DataItem)
            {
                case Calculation3dEnhanced calc:
                    // Calculations get the widest menu: delete, edit, rename and load into the
                    // calculator.
                    action = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions,
                        Strings.Cancel,
                        Strings.Delete,
                        Strings.Edit,
                        Strings.Rename,
                        Strings.LoadIntoCalculator);

                    // A dismissed sheet yields null or empty text and is ignored. Choosing Cancel
                    // returns its label, which matches none of the branches below, so nothing runs
                    // for it either.
                    if (!string.IsNullOrEmpty(action))
                    {
                        EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Long press action called from ListView: '{action}' (Data passed: Calculation => {calc.Name})", SourceName = nameof(ActionFromHold) });
                        if (action == Strings.Edit)
                        {
                            await EditItem(calc);
                        }
                        else if (action == Strings.LoadIntoCalculator)
                        {
                            // Navigates from the root to the calculator page and passes the
                            // calculation under the key "calculation"; the receiving side must
                            // read that exact key.
                            await ShellNavigator.Instance.GoToRootAsync("CalculatorPage",
                                                                         new()
                                                                         {
                                                                             { "calculation", calc },
                                                                         });

                        }
                        else if (action == Strings.Rename)
                        {
                            // Rename goes through the same EditItem call as Edit.
                            await EditItem(calc);
                        }
                        else if (action == Strings.Delete)
                        {
                            await DeleteItem(calc);
                        }
                    }
                    break;
                case Printer3d printer:

                    // Printers, materials and worksteps share this shape: the sheet offers Delete
                    // and Edit, and worksteps add two more options.
                    action = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions,
                        Strings.Cancel,
                        Strings.Delete,
                        Strings.Edit);

                    if (!string.IsNullOrEmpty(action))
                    {
                        EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Long press action called from ListView: '{action}' (Data passed: Stock => {printer.Name})", SourceName = nameof(ActionFromHold) });
                        if (action == Strings.Edit)
                        {
                            await EditItem(printer);
                        }
                        else if (action == Strings.Delete)
                        {
                            await DeleteItem(printer);
                        }
                    }
                    break;
                case Material3d material:

                    action = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions,
                        Strings.Cancel,
                        Strings.Delete,
                        Strings.Edit);

                    if (!string.IsNullOrEmpty(action))
                    {
                        EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Long press action called from ListView: '{action}' (Data passed: Transaction => {material})", SourceName = nameof(ActionFromHold) });
                        if (action == Strings.Edit)
                        {
                            await EditItem(material);
                        }
                        else if (action == Strings.Delete)
                        {
                            await DeleteItem(material);
                        }
                    }
                    break;
                case Workstep workstep:
                    // Worksteps also offer editing only the amount or only the duration, which go
                    // to their own editors instead of the general EditItem.
                    action = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions,
                        Strings.Cancel,
                        Strings.Delete,
                        Strings.Edit,
                        Strings.EditAmount,
                        Strings.EditDuration);

                    if (!string.IsNullOrEmpty(action))
                    {
                        EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Long press action called from ListView: '{action}' (Data passed: Dividend => {workstep})", SourceName = nameof(ActionFromHold) });
                        if (action == Strings.Edit)
                        {
                            await EditItem(workstep);
                        }
                        else if (action == Strings.EditAmount)
                        {
                            await EditWorkstepAmount(workstep);
                        }
                        else if (action == Strings.EditDuration)
                        {
                            await EditWorkstepDuration(workstep);
                        }
                        else if (action == Strings.Delete)
                        {
                            await DeleteItem(workstep);
                        }
                    }
                    break;
                case MoonrakerClient moonraker:
                    // Moonraker clients can only be deleted from this menu, and unlike the other
                    // cases the choice is not written to the event log.
                    action = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions,
                        Strings.Cancel,
                        Strings.Delete);                    
                    if (!string.IsNullOrEmpty(action))
                    {
                        if(action == Strings.Delete)
                        {
                            await DeleteItem(moonraker);
                        }                        
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Sits after the try/catch, so it runs both after normal completion and after a logged
        // exception.
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    protected async Task ActionFromTap(object parameter)
    {
        try
        {
            // Only tap event arguments are handled; anything else returns before the busy flag is
            // set.
            if (parameter is not ItemTappedEventArgs item)
                return;

            await SetBusyAsync(true, Dispatcher);
            // Each listed type leaves the switch without further work, so a tap only raises and
            // lowers the busy flag.
            switch (item.DataItem)
            {
                case Calculation3dEnhanced calc:
                    break;
                case Printer3d printer:
                    break;
                case Material3d material:
                    break;
                case Workstep workstep:


                    break;
            }
            await Task.Delay(1);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Clears the busy flag raised above, also after a logged exception.
        await SetBusyAsync(false, Dispatcher);
    }

    /// <summary>
    /// Runs synchronously while a row is being dragged, so it uses the blocking SetBusy rather than
    /// the async variant.
    /// </summary>
    [RelayCommand]
    protected void ActionWhileSwiping(object parameter)
    {
        try
        {
            SetBusy(true, Dispatcher);
            // Only drags past 100 units of offset are marked handled and logged; for example, an
            // offset of 80 passes through untouched.
            if (parameter is SwipingEventArgs item && item.Offset > 100)
            {
                item.Handled = true;
                EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Swipe event triggered from ListView: '{item}' (Data passed: {item.DataItem})", SourceName = nameof(ActionWhileSwiping) });
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        SetBusy(false, Dispatcher);
    }


    [RelayCommand]
    protected async Task ActionFromSwipeGesture(object? parameter)
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // The action fires only when the finished swipe has moved more than 70 units and
            // carries a row. For example, an offset of 50 does nothing, while 90 with a row runs
            // the action chosen below.
            if (parameter is SwipeEndedEventArgs item && item.Offset > 70 && item.DataItem != null)
            {
                EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Action from swipe gesture: '{item}' (Data passed: {item.DataItem})", SourceName = nameof(ActionFromSwipeGesture) });
                // A right swipe deletes the row and a left swipe edits it; any other direction
                // does nothing.
                switch (item.Direction)
                {
                    case SwipeDirection.Right:
                        await DeleteItem(item.DataItem);
                        break;
                    case SwipeDirection.Left:
                        await EditItem(item.DataItem);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    /// <summary>
    /// Opens the modal filter page that fits the given filter and hands it the filter object to
    /// edit.
    /// </summary>
    [RelayCommand]
    protected async Task Filter(object parameter)
    {
        try
        {
            SetBusy(true, Dispatcher);
            string page = string.Empty;
            // Item is only the initial value; each case below sets its own identifier together
            // with the page name.
            FilterIdentifier identifier = FilterIdentifier.Item;
            ListViewFilterBase? existingFilter = default;

            if (parameter is ListViewFilterBase filter)
            {
                existingFilter = filter;
                // Type patterns are checked top to bottom and the first match wins. A filter of an
                // unlisted type leaves page empty, so no page opens.
                switch (filter)
                {
                    case FilterCustomer:
                        page = "FilterCustomersModalPage";
                        identifier = FilterIdentifier.Customer;
                        break;
                    case FilterCalculation3d:
                        page = "FilterCalculationsModalPage";
                        identifier = FilterIdentifier.Calculation;
                        break;
                    case FilterEvent:
                        page = "FilterEventsModalPage";
                        identifier = FilterIdentifier.Events;
                        break;
                    case FilterFile3d:
                        page = "FilterFilesModalPage";
                        identifier = FilterIdentifier.Files;
                        break;
                    case FilterPrinter3d:
                        page = "FilterPrintersModalPage";
                        identifier = FilterIdentifier.Printer;
                        break;
                    case FilterMaterial3d:
                        page = "FilterMaterialsModalPage";
                        identifier = FilterIdentifier.Material;
                        break;
                    case FilterItem3d:
                        page = "FilterItemsModalPage";
                        identifier = FilterIdentifier.Item;
                        break;
                    case FilterWorkstep:
                        page = "FilterWorkstepsModalPage";
                        identifier = FilterIdentifier.Workstep;
                        break;
                    case FilterMachineHourlyRate:
                        page = "FilterMachineHourlyRatesModalPage";
                        identifier = FilterIdentifier.MachineHourlyRate;
                        break;
                    case FilterPrintServer:
                        page = "FilterPrint3dServesModalPage";
                        identifier = FilterIdentifier.PrintServers;
                        break;
                    case FilterGcodeModel:
                        page = "FilterPrintServerGcodesModalPage";
                        identifier = FilterIdentifier.PrintServerFiles;
                        break;
                }
            }

            // Navigation happens only when a case above chose a page, that is, only for a
            // recognized ListViewFilterBase argument. The filter goes under the key "filter" and
            // the page opens without animation.
            if (!string.IsNullOrEmpty(page))
                await ShellNavigator.Instance.GoToAsync(page, new()
                {
                    { "filter", existingFilter ?? new ListViewFilterBase() { Identifier = identifier} }
                }, animate: false);

        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Uses the synchronous SetBusy to match the call at the start, and runs after the catch so
        // a failed navigation still clears the flag.
        SetBusy(false, Dispatcher);
    }

    /// <summary>
    /// Lets the user choose how print files enter the app: typed in, picked from device storage,
    /// reused from earlier files or loaded from a print server.
    /// </summary>
    [RelayCommand]
    protected async Task SelectAndProcessFiles(object paramater)
    {
        string action;
        try
        {
            await SetBusyAsync(true, Dispatcher);

            bool multiple = true;
            // Only the exact text "single" turns off multi-selection. Any other argument, null
            // included, keeps it on.
            if (paramater is string text && text == "single")
                multiple = false;

            action = string.Empty;
            // The sheet is shown through DispatchManager, and the lambda writes the choice into
            // the local action that the code below reads.
            await DispatchManager.Instance.DispatchAsync(async () =>
            {
                string? actionStr = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions,
                        Strings.Cancel,
                        null,
                        Strings.ActionManualInput,
                        Strings.ActionBrowseFromFiles,
                        Strings.ActionSelectFromPreviousFiles,
                        Strings.ActionLoadFromPrintServer + (IsLightVersion ? $" ({Strings.ProVersion})" : ""));
                action = actionStr;
            }, false);

            // Null, empty and Cancel all end the command without any navigation.
            if (!string.IsNullOrEmpty(action) && action != Strings.Cancel)
            {
                if (action == Strings.ActionManualInput)
                {
                    await ShellNavigator.Instance.GoToAsync("NewPrintFileInfoModalPage", null);
                }
                else if (action == Strings.ActionSelectFromPreviousFiles)
                {
                    // The multiple flag reaches only this page; the device picker below always
                    // allows several files.
                    await ShellNavigator.Instance.GoToAsync("SelectFileModalPage", new()
                        {
                            { "multiple", multiple }
                        });
                }
                else if (action == Strings.ActionBrowseFromFiles)
                {
                    // Each platform describes file types in its own form: a UTType on iOS, a MIME
                    // type on Android, extensions on WinUI and macOS, and a wildcard on Tizen.
                    FilePickerFileType gcodeFileTypes = new(new Dictionary<DevicePlatform, IEnumerable<string>>
                    {
                        { DevicePlatform.iOS, new[] { "public.gcode.extension" } }, // or general UTType values
                        { DevicePlatform.Android, new[] { "application/gcode" } },
                        { DevicePlatform.WinUI, new[] { ".gcode", ".gc" } },
                        { DevicePlatform.Tizen, new[] { "*/*" } },
                        { DevicePlatform.macOS, new[] { "gcode", "gc" } },
                    });
                    PickOptions options = new()
                    {
                        PickerTitle = Strings.SelectGcodeFiles,
                        FileTypes = gcodeFileTypes,
                    };                    
                    if (FilePicker.Default != null)
                    {
                        IEnumerable<FileResult> pickResult = await FilePicker.Default.PickMultipleAsync(options);
                        // An empty or null result, which includes a cancelled picker, leaves the
                        // user on the current page.
                        if (pickResult != null && pickResult.Count() > 0)
                        {
                            // Each picked file becomes a queue entry holding its name and full
                            // path. The processing page gets the queue with autostart set to
                            // false.
                            ObservableCollection<PrintFileProcessingInfo> files = new(pickResult.Select(file => new PrintFileProcessingInfo()
                            {
                                FileName = file?.FileName,
                                FilePath = file?.FullPath,
                            }));
                            await ShellNavigator.Instance.GoToAsync("ProcessPrintFilesModalPage", new()
                            {
                                { "queue", files},
                                { "autostart", false },
                            });
                        }
                    }
                }
                else
                {
                    // Every choice not matched above lands here. In the light version this always
                    // shows the pro-only alert, even if the label did not come from the server
                    // option.
                    if (IsLightVersion)
                    {
                        await ShellNavigator.Instance.DisplayAlertAsync(Strings.ProVersion, $"{Strings.FeatureOnlyAvailableInProVersionDots}", Strings.Cancel, null);
                    }
                    else
                    {
                        // Compares with StartsWith so the server option is still recognized even
                        // if its label carries a suffix.
                        if (action.StartsWith(Strings.ActionLoadFromPrintServer))
                        {
                            await ShellNavigator.Instance.GoToAsync("SelectFilesFromPrint3dServerModalPage", null);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    protected async Task SelectFromPresets(object paramter)
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // Only "printer" and "material" open a preset picker; any other string or a non-string
            // argument does nothing.
            if (paramter is string text)
            {
                switch (text)
                {
                    case "printer":
                        await ShellNavigator.Instance.GoToAsync("SelectPrinterFromPresetsModalPage", null);
                        break;
                    case "material":
                        await ShellNavigator.Instance.GoToAsync("SelectMaterialFromPresetsModalPage", null);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    #region Firebase
    /// <summary>
    /// Runs the user update through DispatchManager, so both the assignment and the change handler
    /// below execute there rather than on the thread that delivered the message.
    /// </summary>
    protected void OnUserChangedMessageReceived(UserCredential user)
    {
        DispatchManager.Instance.Dispatch(() =>
        {
            // CurrentUser is assigned before the change handler runs, so code inside that handler
            // already sees the new user.
            CurrentUser = user;
            OnCurrentUserChanged(user);
        },
        false);
    }
    #endregion

    #region Settings
    /// <summary>
    /// Runs the base settings load first, then reads the values this view model keeps.
    /// </summary>
    protected void LoadSettings()
    {
        base.LoadSettings();

        // IsLoading stays true while these properties are assigned, and IsDataSyncing reports true
        // during that time.
        IsLoading = true;

        WelcomeWindowShown = SettingsApp.General_WelcomWindowShown;
        // Guid.Parse throws FormatException when a stored value is not a GUID. Nothing here
        // catches it, so the exception reaches the caller and IsLoading stays true.
        LastPrinterId = Guid.Parse(SettingsApp.Calculator_LastPrinterId);
        LastMaterialId = Guid.Parse(SettingsApp.Calculator_LastMaterialId);
        LastCustomerId = Guid.Parse(SettingsApp.Calculator_LastCustomerId);        
        LastCalculationProfileId = Guid.Parse(SettingsApp.Calculator_LastCalculationProfileId);

        IsLoading = false;
    }
    #endregion
    /// <summary>
    /// True while any of the three loading flags is set, e.g. IsLoadingFirebase alone is enough.
    /// </summary>
    protected bool IsDataSyncing()
    {
        return IsLoading || IsLoadingData || IsLoadingFirebase;
    }

    #region EventActions
    /// <summary>
    /// Its signature fits a standard event handler so a page's Loaded event can be attached to it;
    /// the body is empty, so attaching it has no effect.
    /// </summary>
    public void Pages_Loaded(object? sender, EventArgs e)
    {
    }
    #endregion
}
