/*
 * Backs a dialog for picking an hourly machine rate. It loads the rates from the database, wraps
 * each one in a MachineHourRateViewInfo inside a sorted and grouped collection view, and filters
 * that view as the search text changes. Loading starts from the constructor on a worker thread.
 * Edit, duplicate and delete each write to the database and then reload the whole list rather than
 * patching it. Save and cancel are handed back to the caller through the two delegates given at
 * construction.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.IconPacks;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
	[SupportedOSPlatform("windows")]
    public partial class SelectHourlyMachineRateDialogViewModel : ViewModelBase
	{
		#region Properties
		/// <summary>
		/// Shows message boxes and the nested edit dialog, always with this view model as the
		/// dialog context.
		/// </summary>
		readonly IDialogCoordinator _dialogCoordinator;

		[ObservableProperty]
		MachineHourRateViewInfo machineView;

		/// <summary>
		/// Rebuilt from scratch on every load, so a filter set on an earlier view does not carry
		/// over to the new one.
		/// </summary>
		[ObservableProperty]
		ICollectionView mHRViews;

		/// <summary>
		/// Each change runs OnSearchMachineRateChanged, which installs the filter.
		/// </summary>
		[ObservableProperty]
		string searchMachineRate = string.Empty;

		#endregion

		#region Constructors
		public SelectHourlyMachineRateDialogViewModel(Action<SelectHourlyMachineRateDialogViewModel> saveCommand, Action<SelectHourlyMachineRateDialogViewModel> cancelHandler, IDialogCoordinator dialogCoordinator)
		{
			// Both commands pass this view model back, so the caller can read the selection and
			// close the dialog itself.
			SaveCommand = new RelayCommand((p) =>
			{
				saveCommand(this);
			});
			CancelCommand = new RelayCommand((p) =>
			{
				cancelHandler(this);
			});
			_dialogCoordinator = dialogCoordinator;
			IsLicenseValid = LicenseManager.LicensesIsValid;
			// Keeps IsLicenseValid in step with later license changes.
			LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
			// Started without awaiting, so the constructor returns at once and the list fills in
			// later.
			System.Threading.Tasks.Task.Run(OnDialogVisibleAsync);
			LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, this.GetType().Name));
		}
		#endregion

		#region Method

		void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
		{
			// Null event args leave the current value unchanged.
			if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
		}

		void CreateViewInfos()
		{
			// Collection views and WPF controls must be created on the UI thread, so the whole
			// build is marshalled there even when a load calls it from a worker thread.
			Application.Current.Dispatcher.Invoke(() =>
			{
				MHRViews = new CollectionViewSource()
				{
					Source = HourlyMachineRates
						.Select((mhr) =>
						{
							Canvas canvas = new();
							Control icon = new PackIconMaterial
							{
								Kind = PackIconMaterialKind.Canvas,
							};
							canvas.Children.Add(icon);
							// Every item is put into the MISC group, so the grouping below yields
							// a single group.
							return new MachineHourRateViewInfo
							{
								Name = mhr.Name,
								MachineHourRate = mhr,
								Icon = canvas,
								Group = MachineHourRateViewManager.Group.MISC,
							};
						})
						.ToList(),
                }.View;
				MHRViews.SortDescriptions.Add(new SortDescription("Group", ListSortDirection.Ascending));
				MHRViews.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
			});
		}

		#endregion
		#region Commands

		public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Expression-bodied, so each read of the property creates a new RelayCommand.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand => new RelayCommand(async (p) =>
        {
            await LoadDatabaseSettingsAction();
        });
		async Task LoadDatabaseSettingsAction()
		{
			try
			{
				// The counter is raised here and again inside LoadHourlyMachineRatesAction. Each
				// level lowers it after its own catch, so it returns to its prior value whether or
				// not loading throws.
				await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter++; });
				List<Task> uiTasks = new()
				{
					LoadHourlyMachineRatesAction(),
				};

				await Task.WhenAll(uiTasks);
				LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(SelectHourlyMachineRateDialogViewModel));
			}
			catch (Exception exc)
			{
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
				await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, String.Format(global::PrintCostCalculator3d.Resources.Localization.Strings.DialogExceptionFormatedContent, exc.Message));
			}
			await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter--; });
		}


        public ICommand LoadHourlyMachineRatesCommand => new RelayCommand(async (p) =>
        {
            await LoadHourlyMachineRatesAction();
        });
		async Task LoadHourlyMachineRatesAction()
		{
			try
			{
				await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter++; });
                // The fetch runs on a worker thread, and only the assignment and the view rebuild
                // go back to the UI thread.
                await Task.Run(async () =>
                {
					List<HourlyMachineRate> hourlyMachineRates = await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // The collection is replaced rather than cleared, so CreateViewInfos must
                        // run afterwards to rebuild the view from the new list.
                        HourlyMachineRates = new ObservableCollection<HourlyMachineRate>(hourlyMachineRates) ?? new ObservableCollection<HourlyMachineRate>();

                        CreateViewInfos();
                    });
                });
            }
			catch (Exception exc)
			{
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
				await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(global::PrintCostCalculator3d.Resources.Localization.Strings.DialogExceptionFormatedContent, exc.Message));
			}
			await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter--; });
		}

        public ICommand EditMHRCommand => new RelayCommand(async (p) =>
        {
            await EditHourlyMachineRateAction(p);
        });
		async Task EditHourlyMachineRateAction(object mhr)
		{
			try
			{
				// Ignores anything that is not a HourlyMachineRate, such as a null command
				// parameter.
				if (mhr is not HourlyMachineRate selectedHourlyMachineRate) return;
				CustomDialog _dialog = new()
				{
					Title = Strings.EditMHR,
				};
				// The save callback closes the dialog first, then converts the edited instance,
				// writes it with its children and reloads. Its errors are only logged, because no
				// message dialog is shown from here.
				NewHourlyMachineRateViewModel dataContext = new(async (instance) =>
				{
					try
					{
						await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
						HourlyMachineRate hourlyMachineRate = InstanceConverter.GetMachineHourRateFromInstance(instance);
						await DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(hourlyMachineRate, true);
						LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventEditedItemFormated, selectedHourlyMachineRate?.Name, hourlyMachineRate?.Name));
						await Task.Run(async () =>
						{
							await LoadHourlyMachineRatesAction();
						});
					}
					catch (Exception exc)
					{
						LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
						EventManager.Instance.LogError(exc);
					}
				}, (instance) =>
				{
					// Cancel just closes the dialog, and the hide task is not awaited.
					_ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

				}, _dialogCoordinator, selectedHourlyMachineRate);
				_dialog.Content = new NewHourlyMachineRateDialogView()
				{
					DataContext = dataContext,
				};
				// Returns once the dialog is shown, while the saving happens later in the callback
				// above.
				await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
			}
			catch (Exception exc)
			{
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
				await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(global::PrintCostCalculator3d.Resources.Localization.Strings.DialogExceptionFormatedContent, exc.Message));
			}
		}

        public ICommand DuplicateMHRCommand => new RelayCommand(async (p) =>
        {
            await DuplicateMHRAction(p);
        });
        async Task DuplicateMHRAction(object obj)
		{
			try
			{
				if (obj is not HourlyMachineRate mhr) return;
				// Counts existing names that start with the text before the first underscore. The
				// query is evaluated by Count() below, before the new rate is saved.
				var sameItems = HourlyMachineRates.Where((m) => m.Name.StartsWith(mhr.Name.Split('_')[0]));
				HourlyMachineRate newHourlyMachineRate = (HourlyMachineRate)mhr.Clone();
				newHourlyMachineRate.Id = Guid.NewGuid();
				// Example: with Printer and Printer_1 in the list, duplicating Printer_1 gives the
				// prefix Printer, two matches and the name Printer_2. Names such as PrinterX also
				// start with the prefix and raise the count.
				newHourlyMachineRate.Name = $"{newHourlyMachineRate.Name.Split('_')[0]}_{sameItems.Count()}";
				await DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(newHourlyMachineRate, true);
				LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, newHourlyMachineRate.Name));
				await Task.Run(async () =>
				{
					await LoadHourlyMachineRatesAction();
				});
			}
			catch (Exception exc)
			{
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
			}
		}

        public ICommand DeleteMHRCommand => new RelayCommand(async (p) =>
        {
            await DeleteHourlyMachineRateAction(p);
        });
        async Task DeleteHourlyMachineRateAction(object p)
		{
			try
			{
				if (p is not HourlyMachineRate mhr) return;
				// Only an affirmative answer deletes. The negative answer leaves the list
				// unchanged and skips the reload.
				if (MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative == await _dialogCoordinator.ShowMessageAsync(this,
					Strings.DialogDeleteMachineHourRateHeadline,
					 Strings.DialogDeleteMachineHourRateContent, MessageDialogStyle.AffirmativeAndNegative))
				{
					await DatabaseHandler.Instance.DeleteHourlyMachineRateAsync(mhr);
					LogHelper.LogErrorFormatThreadSave(logger, Strings.EventDeletedItemFormated, mhr.Name);
					await Task.Run(async () =>
					{
						await LoadHourlyMachineRatesAction();
					});
				}
			}
			catch (Exception exc)
			{
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
			}
		}


		private async Task OnDialogVisibleAsync()
		{
			// After the load finishes, IsLicenseValid is announced again on the UI thread so that
			// bindings read the value set in the constructor.
			await Task.Run(async () =>
			  {
				  await LoadDatabaseSettingsAction();
				  await DispatchManager.UpdateUIThreadSaveAsync(() =>
				  {
					  OnPropertyChanged(nameof(IsLicenseValid));
				  });
			  });
		}
		#endregion

		#region Callbacks 

		partial void OnSearchMachineRateChanged(string value)
		{
			MHRViews.Refresh();
			// The filter is installed on the view returned for MHRViews each time the text
			// changes, so the lambda captures the current value.
			ICollectionView collectionView = CollectionViewSource.GetDefaultView(MHRViews);
			collectionView.Filter = (o) =>
			{
				if (o is not MachineHourRateViewInfo item) return false;
				// Lower-cases the text and splits it on spaces, dropping empty parts.
				string[] tmp = value.ToLower().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				// With zero or one token, the whole typed text, spaces included, must be a
				// substring of the name. Empty text therefore matches every item.
				if (tmp.Length == 1 || tmp.Length == 0)
				{
					return item.Name.ToLower().Contains(value.ToLower());
				}
				// With several tokens, one matching token is enough; for example, "prusa mk3"
				// shows an item named "MK3 fast". Name was copied from MachineHourRate.Name when
				// the view was built, so both checks test the same text unless one has changed
				// since.
				return
					tmp.Any(item.Name.ToLower().Contains) ||
					tmp.Any(item.MachineHourRate.Name.ToLower().Contains);
			};
		}

        #endregion
    }
}
