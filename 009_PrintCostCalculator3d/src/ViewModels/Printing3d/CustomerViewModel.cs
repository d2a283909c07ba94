/*
 * Lists the stored 3D-printing customers and lets the user search, add, edit, delete and export
 * them, with dialogs for confirmation and input. Loading runs on a worker task that reads
 * customers and one display setting from the database, then moves back to the UI thread to fill
 * Customers and build a view sorted by FullName. Every add, edit and delete writes to the database
 * first and then reloads the whole list through LoadCustomersAction rather than changing the view
 * in place. IsBusyCounter is raised and lowered around each load, IsLoading stops the template
 * setting from being saved while it is being applied, and SearchText changes re-filter the view.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.SimpleChildWindow;
using Newtonsoft.Json;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Files;
using PrintCostCalculator3d.Models.Syncfusion;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.ViewModels.Dialogs;
using PrintCostCalculator3d.Views.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

namespace PrintCostCalculator3d.ViewModels.Printing3d
{
    public partial class CustomerViewModel : ViewModelBase
    {
        #region Privates
        /// <summary>
        /// Shows every MahApps dialog and message for this view model, which passes itself as the
        /// dialog context each time.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;
        #endregion

        #region Properties
        /// <summary>
        /// Sorted view over a copy of Customers; CreateViewInfos replaces it after each load, and
        /// UpdateSearchFilter attaches its filter through it.
        /// </summary>
        [ObservableProperty]
        private ICollectionView? customerViews;

        /// <summary>
        /// Single current selection, used by the edit-selected command and captured when its dialog
        /// opens.
        /// </summary>
        [ObservableProperty]
        private Customer3d? selectedCustomer;

        /// <summary>
        /// Multi-selection as an untyped list; it starts as an empty list, so the delete-selected
        /// command can run until something sets it to null.
        /// </summary>
        [ObservableProperty]
        private IList selectedCustomers = new ArrayList();

        /// <summary>
        /// Which list item layout is shown; it defaults to true, is read from settings on load, and
        /// is written back to settings on user changes.
        /// </summary>
        [ObservableProperty]
        private bool listViewItemTemplate = true;

        /// <summary>
        /// Raw search input; each change re-applies the filter, and semicolons split it into
        /// several terms.
        /// </summary>
        [ObservableProperty]
        private string searchText = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Needs the dialog coordinator from outside, since every command that asks the user goes
        /// through it.
        /// </summary>
        public CustomerViewModel(IDialogCoordinator dialog)
        {
            this._dialogCoordinator = dialog;
            // Takes the current license state once here; later changes arrive through the event
            // subscribed on the next line.
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, GetType().Name));
        }

        #endregion

        #region Events

        /// <summary>
        /// Keeps IsLicenseValid in step with license changes raised after construction; null event
        /// args are ignored.
        /// </summary>
        private void LicenseManager_OnLicenseStateChanged(object? sender, Models.Events.LicenseStateChangedEventArgs e)
        {
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command property builds a new RelayCommand on every read; the async lambda awaits
        /// the action so its own try/catch handles failures.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand => new RelayCommand(async (p)
            => await LoadDatabaseSettingsAction());
        /// <summary>
        /// Loads customers first and then the list template setting, keeping the busy counter
        /// raised across both steps.
        /// </summary>
        async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // The busy counter is changed only on the UI thread, so nested loads that raise
                // and lower it in turn stay consistent.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                // With one task in the list this waits for the customer load to finish before the
                // settings read starts.
                await Task.WhenAll(new List<Task>()
                {
                    LoadCustomersAction(),
                });
                await Task.Run(async () =>
                {

                    // Asks for just the list template key; the rest of the work stays off the UI
                    // thread until the values are applied.
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>()
                    {
                        ApplicationSettingsKey.Calculation_ListViewItemTemplate,
                    });

                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // IsLoading is true while the stored value is applied, so
                            // OnListViewItemTemplateChanged does not write the same value straight
                            // back to the database.
                            IsLoading = true;
                            // Falls back to true when the key is absent from the returned
                            // dictionary, matching the field default.
                            ListViewItemTemplate = DatabaseHandler.GetSettingsObject<bool>(settings, ApplicationSettingsKey.Calculation_ListViewItemTemplate, true);

                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, "CustomerViewModel");
                        }
                        catch (Exception ex)
                        {
                            // Errors here are only logged, because this callback runs inside the
                            // dispatcher call rather than the outer try.
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                // Failures reaching this catch are logged and also shown to the user as a message
                // dialog.
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            // Placed after the try/catch so the counter is lowered once whether the load succeeded
            // or an exception was caught.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
            
        }
        public ICommand LoadCustomersCommand => new RelayCommand(async (p)
            => await LoadCustomersAction());
        /// <summary>
        /// Reads all customers with their child data on a worker task and rebuilds the sorted view
        /// on the UI thread.
        /// </summary>
        async Task LoadCustomersAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await Task.Run(async () =>
                {
                    // The database read happens off the UI thread so the view stays responsive
                    // while it runs.
                    List<Customer3d>? customers = await DatabaseHandler.Instance.GetCustomersWithChildrenAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // Customers and the view are replaced together on the UI thread, so the
                        // view is never built from an older list.
                        Customers = new(customers) ?? new();
                        CreateViewInfos();
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        public ICommand AddNewCustomerCommand => new RelayCommand(async (p)
            => await AddNewCustomerAction());
        /// <summary>
        /// Shows an in-window MahApps dialog with the customer form; the form reports back through
        /// the two callbacks given to its view model.
        /// </summary>
        async Task AddNewCustomerAction()
        {
            try
            {
                CustomDialog _dialog = new()
                {
                    Title = Strings.NewCustomer
                };
                // Save callback: closes the dialog first, turns the form into a Customer3d, stores
                // it with its children, logs the name, then reloads the list.
                NewCustomerDialogViewModel vm = new(async (NewCustomerDialogViewModel instance) =>
                {
                    await this._dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    // Passing null as the second argument builds the customer from the form values
                    // alone.
                    Customer3d? customer = InstanceConverter.GetCustomerFromInstance(instance, null);
                    await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(customer);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, customer?.Name));
                    await Task.Run(async () =>
                    {
                        // A full reload replaces the view so the new customer shows in sorted
                        // position and through the current filter.
                        await LoadCustomersAction();
                    });
                }, (NewCustomerDialogViewModel instance) =>
                {
                    // Cancel callback only closes the dialog; nothing is written.
                    this._dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator);
                _dialog.Content = new NewCustomerDialog()
                {
                    DataContext = vm
                };
                // The surrounding try covers building and showing the dialog; the callbacks run
                // later, when the dialog's buttons invoke them.
                await this._dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
        }

        public ICommand ExportAllCustomersCommand => new RelayCommand(async (p)
            => await ExportAllCustomersAction(p));
        /// <summary>
        /// Exports every loaded customer to one file, as Excel or PDF, after the user confirms and
        /// picks a path.
        /// </summary>
        async Task ExportAllCustomersAction(object parameter)
        {
            try
            {
                string type = Strings.ExcelFile;
                bool asPdf = false;
                // "pdf" selects PDF; "excel", any other string or a non-string parameter all leave
                // the Excel defaults in place.
                if (parameter is string action)
                {
                    switch (action)
                    {
                        default:
                        case "excel":
                            type = Strings.ExcelFile;
                            asPdf = false;
                            break;
                        case "pdf":
                            type = Strings.PdfFile;
                            asPdf = true;
                            break;
                    }
                }
                // Asks for confirmation, naming the file type; any answer other than Affirmative
                // ends the export without writing.
                MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportCustomersHeadline, string.Format(Strings.DialogExportToFileSucceededForamtedContent, type),
                    MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Strings.Export,
                        NegativeButtonText = Strings.Cancel
                    });
                if (result == MessageDialogResult.Affirmative)
                {
                    // The save-file filter follows the chosen format, so PDF export offers only
                    // .pdf files.
                    string? path = FileManager.SaveFile(asPdf ? "PDF (*.pdf)|*.pdf" : StaticStrings.FilterExcelFile);
                    // A null or empty path means the user left the file picker without choosing,
                    // so nothing is exported.
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Exports the full Customers collection, not the filtered view, formatting
                        // with the current UI culture.
                        bool succeeded = ExcelHandler.ExportCustomers(Customers, path, CultureInfo.CurrentCulture, asPdf);
                        if (succeeded)
                        {
                            MessageDialogResult result2 = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportToFileSucceededHeadline, string.Format(Strings.DialogExportToFileSucceededForamtedContent, path),
                                MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, new MetroDialogSettings()
                                {
                                    AffirmativeButtonText = Strings.OpenFile,
                                    FirstAuxiliaryButtonText = Strings.OpenFolder,
                                    NegativeButtonText = Strings.Close
                                });
                            // Affirmative opens the exported file; the auxiliary button passes
                            // true to open its folder; Close does nothing more.
                            if (result2 == MessageDialogResult.Affirmative)
                            {
                                FileManager.OpenFileOrParentFolder(path);
                            }
                            else if (result2 == MessageDialogResult.FirstAuxiliary)
                            {
                                FileManager.OpenFileOrParentFolder(path, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Export failures are logged only; no message dialog is shown, unlike the load and
                // add paths.
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand AddNewCustomerChildWindowCommand => new RelayCommand(async (p)
            => await AddNewCustomerChildWindowAction());
        /// <summary>
        /// Same add flow as AddNewCustomerAction, but shown as a modal MahApps child window over
        /// the whole main window.
        /// </summary>
        async Task AddNewCustomerChildWindowAction()
        {
            try
            {
                // No close button and no Escape closing, so the form's save and cancel callbacks
                // are the only ways the window closes.
                ChildWindow _childWindow = new()
                {
                    Title = Strings.NewCustomer,
                    AllowMove = true,
                    ShowCloseButton = false,
                    CloseByEscape = false,
                    IsModal = true,
                    OverlayBrush = new SolidColorBrush()
                    {
                        Opacity = 0.7,
                        Color = (Color)Application.Current.Resources["MahApps.Colors.Gray2"],
                    },
                    Padding = new(50),
                };
                NewCustomerDialogViewModel vm = new(async (NewCustomerDialogViewModel instance) =>
                {
                    // The window closes before saving, so a slow database write does not keep the
                    // form on screen.
                    _childWindow.Close();
                    Customer3d? customer = InstanceConverter.GetCustomerFromInstance(instance, null);
                    await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(customer);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, customer?.Name));
                    await Task.Run(async () =>
                    {
                        await LoadCustomersAction();
                    });
                }, (NewCustomerDialogViewModel instance) =>
                {
                    _childWindow.Close();
                }, _dialogCoordinator);
                _childWindow.Content = new NewCustomerDialog()
                {
                    DataContext = vm
                };
                // Uses the main window as host, so the overlay covers the whole application
                // window.
                await ChildWindowManager.ShowChildWindowAsync(Application.Current.MainWindow, _childWindow,
                    ChildWindowManager.OverlayFillBehavior.FullWindow);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
        }

        public ICommand DeleteCustomerCommand => new RelayCommand(async (p)
            => await DeleteCustomerAction(p));
        /// <summary>
        /// Deletes one customer passed as the command parameter after a yes/no prompt; other
        /// parameter types do nothing.
        /// </summary>
        async Task DeleteCustomerAction(object parameter)
        {
            try
            {
                if (parameter is Customer3d customer)
                {
                    // The customer object is formatted into the prompt text so the user sees which
                    // entry will be removed.
                    MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogDeleteHeadline, string.Format(Strings.DialogDeleteSelectionFormatedContent, customer),
                     MessageDialogStyle.AffirmativeAndNegative);
                    if (result == MessageDialogResult.Affirmative)
                    {
                        // The database delete finishes before the reload, so the reloaded list no
                        // longer contains the customer.
                        await DatabaseHandler.Instance.DeleteCustomerAsync(customer);
                        LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, customer.Name));
                        await Task.Run(async () =>
                        {
                            await LoadCustomersAction();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand DeleteCustomersCommand => new RelayCommand(async (p)
            => await DeleteCustomersAction(p));
        /// <summary>
        /// Deletes a typed list of customers in one database call, then logs each name and reloads.
        /// </summary>
        async Task DeleteCustomersAction(object parameters)
        {
            try
            {
                // Only an IList of Customer3d is accepted; an untyped list such as the bound
                // selection does not match and is skipped.
                if (parameters is IList<Customer3d> customers)
                {
                    MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogDeletePrinterHeadline, Strings.DialogDeletePrinterContent,
                    MessageDialogStyle.AffirmativeAndNegative);
                    if (result == MessageDialogResult.Affirmative)
                    {
                        await DatabaseHandler.Instance.DeleteCustomersAsync(customers?.ToList());
                        // Logging happens after the batch delete, once per customer in list order.
                        for (int i = 0; i < customers.Count; i++)
                        {
                            Customer3d? baseModel = customers[i];
                            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, baseModel.Name));
                        }
                        await Task.Run(async () =>
                        {
                            await LoadCustomersAction();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand DeleteSelectedCustomersCommand => new RelayCommand(async (p)
            => await DeleteSelectedCustomersAction(), (p)
            => DeleteSelectedCustomersCommand_CanExecute());
        /// <summary>
        /// Only checks for a non-null list, so the command is enabled even when nothing is
        /// selected; the loop below then deletes nothing.
        /// </summary>
        bool DeleteSelectedCustomersCommand_CanExecute()
        {
            return this.SelectedCustomers != null;
        }
        /// <summary>
        /// Deletes every Customer3d in the current multi-selection one at a time after one
        /// confirmation.
        /// </summary>
        async Task DeleteSelectedCustomersAction()
        {
            try
            {
                MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogDeleteSelectedPrintersHeadline, Strings.DialogDeleteSelectedPrintersContent,
                MessageDialogStyle.AffirmativeAndNegative);
                if (result == MessageDialogResult.Affirmative)
                {
                    // Iterates over a copy, so later changes to SelectedCustomers during the
                    // awaited deletes and reload cannot change the loop.
                    IList list = new ArrayList(this.SelectedCustomers);
                    for (int i = 0; i < list.Count; i++)
                    {
                        object item = list[i];
                        // Entries that are not Customer3d are passed over without error.
                        if (item is Customer3d baseModel)
                        {

                            await DatabaseHandler.Instance.DeleteCustomerAsync(baseModel);
                            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, baseModel.Name));
                        }
                    }
                    await Task.Run(async () =>
                    {
                        await LoadCustomersAction();
                    });
                    // Raises a change for Customers after the reload so bindings on the collection
                    // itself refresh.
                    OnPropertyChanged(nameof(Customers));
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand EditSelectedCustomerCommand => new RelayCommand(async (p)
            => await EditSelectedCustomerAction(), (p)
            => EditSelectedCustomerCommand_CanExecute());
        /// <summary>
        /// Enabled only while a single customer is selected.
        /// </summary>
        bool EditSelectedCustomerCommand_CanExecute()
        {
            return this.SelectedCustomer != null;
        }
        /// <summary>
        /// Opens the customer form pre-filled from the selected customer and saves the edited
        /// result.
        /// </summary>
        async Task EditSelectedCustomerAction()
        {
            try
            {
                // Captured once so the save callback works with the customer that was selected
                // when the dialog opened, even if the selection changes later.
                Customer3d? selectedCustomer = SelectedCustomer;
                CustomDialog _dialog = new()
                {
                    Title = Strings.EditCustomer
                };
                // Same save path as adding: the form becomes a new Customer3d and is stored with
                // its children through the same database call.
                NewCustomerDialogViewModel vm = new(async (NewCustomerDialogViewModel instance) =>
                {
                    await this._dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    Customer3d? customer = InstanceConverter.GetCustomerFromInstance(instance, null);
                    await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(customer);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, selectedCustomer, customer?.Name));
                    await Task.Run(async () =>
                    {
                        await LoadCustomersAction();
                    });
                }, (NewCustomerDialogViewModel instance) =>
                {
                    this._dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, selectedCustomer);
                _dialog.Content = new NewCustomerDialog()
                {
                    DataContext = vm
                };
                await this._dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
        }

        public ICommand EditCustomerCommand => new RelayCommand(async (p)
            => await EditCustomerAction(p));
        /// <summary>
        /// Like EditSelectedCustomerAction, but the customer comes from the command parameter, for
        /// example a row button.
        /// </summary>
        async Task EditCustomerAction(object parameter)
        {
            try
            {
                // Anything other than a Customer3d ends the command silently before a dialog is
                // built.
                if (parameter is not Customer3d selectedCustomer) return;
                CustomDialog _dialog = new()
                {
                    Title = Strings.EditPrinter
                };
                NewCustomerDialogViewModel vm = new(async (NewCustomerDialogViewModel instance) =>
                {
                    await this._dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    Customer3d? customer = InstanceConverter.GetCustomerFromInstance(instance, null);
                    await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(customer);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, selectedCustomer, customer?.Name));
                    await Task.Run(async () =>
                    {
                        await LoadCustomersAction();
                    });
                }, (NewCustomerDialogViewModel instance) =>
                {
                    this._dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, selectedCustomer);
                _dialog.Content = new NewCustomerDialog()
                {
                    DataContext = vm
                };
                await this._dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Attaches a text filter to the view: an item passes when SearchText is empty or when any
        /// search term is found in one of its text fields.
        /// </summary>
        void UpdateSearchFilter()
        {
            try
            {
                // No view exists before the first load, so the filter is not attached then; it is
                // attached on the next SearchText change.
                if (this.CustomerViews is null) return;
                this.CustomerViews.Refresh();
                ICollectionView Itemlist = CollectionViewSource.GetDefaultView(this.CustomerViews);
                Itemlist.Filter = (object o) =>
                {
                    // Items that are not Customer3d are always hidden.
                    if (o is not Customer3d baseModel) return false;
                    List<bool> criteriaMatched = new();
                    if (!string.IsNullOrEmpty(this.SearchText))
                    {
                        // Lower-cases the input and splits it on semicolons, dropping empty
                        // pieces; "anna;berlin" gives the two terms "anna" and "berlin".
                        string[]? searchNames = this.SearchText.ToLower().Split(new string[]
                       {
                            ";"
                       }, StringSplitOptions.RemoveEmptyEntries);
                        // Zero terms can occur when the input is only semicolons, as in ";;"; then
                        // the raw text is used as the single search string.
                        if ((searchNames.Length == 1 || searchNames.Length == 0))
                        {
                            // For "Smith" the term is "smith", and the item matches if its Id,
                            // Name, LastName, CustomerId or MainAddress contains it, ignoring
                            // case.
                            string search = searchNames.FirstOrDefault() ?? this.SearchText;
                            criteriaMatched.Add(
                                baseModel.Id.ToString().ToLower().Contains(search.ToLower()) ||
                                baseModel.Name.ToLower().Contains(search.ToLower())
                                || baseModel.LastName.ToLower().Contains(search.ToLower())
                                || baseModel.CustomerId.ToLower().Contains(search.ToLower())
                                || baseModel.MainAddress.ToLower().Contains(search.ToLower())
                                );
                        }
                        else
                        {
                            // With several terms an item matches if any term appears in any of the
                            // five fields, so "anna;berlin" shows entries holding either word.
                            criteriaMatched.Add(
                                 searchNames.Any(baseModel.Id.ToString().ToLower().Contains)
                                || searchNames.Any(baseModel.Name.ToLower().Contains)
                                || searchNames.Any(baseModel.LastName.ToLower().Contains)
                                || searchNames.Any(baseModel.CustomerId.ToLower().Contains)
                                || searchNames.Any(baseModel.MainAddress.ToLower().Contains)
                                );
                        }
                    }
                    // The list holds at most one result, so an empty search shows every customer
                    // and otherwise that one result decides.
                    if (criteriaMatched.Count == 0) return true;
                    else
                        return criteriaMatched.All(match => match);
                };
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Builds a fresh sorted view on the UI thread from the current Customers list.
        /// </summary>
        void CreateViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() =>
            {
                // ToList snapshots the collection, so later changes to Customers show up only
                // after this method runs again.
                this.CustomerViews = new CollectionViewSource() { Source = this.Customers.ToList() }.View;
                // Sorts ascending by FullName; the sort is set again on every rebuild because each
                // view is new.
                this.CustomerViews.SortDescriptions.Add(new SortDescription(nameof(Customer3d.FullName), ListSortDirection.Ascending));
            });
        }

        /// <summary>
        /// Called when the view becomes visible: reloads customers and settings on a worker task,
        /// then refreshes the license binding on the UI thread.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {

                    // Raised again on each show so bindings read the license state current at that
                    // moment.
                    OnPropertyChanged(nameof(this.IsLicenseValid));
                });
            });
        }
        public void OnViewHide()
        {
        }
        #endregion

        #region ValueChangedEvents
        /// <summary>
        /// Generated change hook; saves the layout choice only when the user changed it, not while
        /// LoadDatabaseSettingsAction applies the stored value.
        /// </summary>
        partial void OnListViewItemTemplateChanged(bool value)
        {
            if (!IsLoading) DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Calculation_ListViewItemTemplate, value);
        }
        /// <summary>
        /// Runs on every change to the search text, so the filter is re-applied as the user types.
        /// </summary>
        partial void OnSearchTextChanged(string value)
        {
            UpdateSearchFilter();
        }
        #endregion
    }
}
