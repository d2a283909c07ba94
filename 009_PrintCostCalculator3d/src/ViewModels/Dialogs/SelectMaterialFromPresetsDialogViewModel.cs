/*
 * Backs a dialog where the user picks a material from database presets, narrowed to one
 * manufacturer at a time. On construction it starts a background load that syncs presets with
 * Firebase and then loads materials and manufacturers. Materials are wrapped in a collection view,
 * and selecting a manufacturer applies a filter predicate to that view. Each load step raises
 * IsBusyCounter on entry and lowers it after its try/catch, and a call made while the matching
 * IsLoading flag is set returns early. Save and cancel go back to the caller through the
 * constructor's delegates, and save is enabled only while a material is selected.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Views.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Controls;
using TelmeNia.Print3d.SQLite;
using System.Windows;
using System.Collections.ObjectModel;
using PrintCostCalculator3d.Models.Events;
using System.Windows.Data;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
	public partial class SelectMaterialFromPresetsDialogViewModel : ViewModelBase
	{
		/// <summary>
		/// Used only to show exception messages, with this view model as the dialog context.
		/// </summary>
		readonly IDialogCoordinator dialogCoordinator;

		#region Properties
		/// <summary>
		/// The toolkit generates a public property with change notification from this field;
		/// FilterPrinters compares each material's manufacturer against it.
		/// </summary>
		[ObservableProperty]
		Manufacturer selectedManufacturer;

		/// <summary>
		/// Read by SaveCommand's can-execute check.
		/// </summary>
		[ObservableProperty]
		Material3d selectedMaterial;

		[ObservableProperty]
		ICollectionView materialViews;

		/// <summary>
		/// Starts as an empty ArrayList, so it is not null before anything assigns it.
		/// </summary>
		[ObservableProperty]
		IList selectedMaterials = new ArrayList();
		#endregion

		#region Contructor
		public SelectMaterialFromPresetsDialogViewModel(Action<SelectMaterialFromPresetsDialogViewModel> saveCommand, Action<SelectMaterialFromPresetsDialogViewModel> cancelHandler, IDialogCoordinator dialogCoordinator)
		{
			// The caller's delegates receive this instance, so the caller reads the selection from
			// the view model itself.
			SaveCommand = new RelayCommand(p => saveCommand.Invoke(this), (p) => SaveCommand_CanExecute());
			CancelCommand = new RelayCommand(p => cancelHandler.Invoke(this));
			this.dialogCoordinator = dialogCoordinator;
			IsLicenseValid = LicenseManager.LicensesIsValid;
			LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
			// Fire-and-forget initial load on a thread-pool thread: the constructor returns before
			// any data arrives, and failures are caught and shown inside
			// LoadDatabaseSettingsAction.
			Task.Run(OnDialogVisibleAsync);
		}

		private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
		{
			// Events without arguments leave IsLicenseValid unchanged.
			if (e is null)
				return;
			IsLicenseValid = e.IsLicenseValid;
		}
		#endregion

		#region Commands

		#region DatabasePresetsCommands
		public System.Windows.Input.ICommand LoadDatabaseSettingsCommand
		{
			get
			{
				// A new command object is built on every read of this property.
				return new RelayCommand(async (p) => await LoadDatabaseSettingsAction());
			}
		}
		async Task LoadDatabaseSettingsAction()
		{
			try
			{
				await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter++, false).ConfigureAwait(true);
				await DatabasePresetsHandler.Instance.SyncWithFirebaseAsync().ConfigureAwait(true);
				// Materials load before manufacturers, so that when the first manufacturer is
				// selected and filtered, the view is built from the fresh material list. During
				// these nested loads IsBusyCounter sits one higher than theirs alone, for example
				// 2 while LoadMaterialsAction runs.
				await LoadMaterialsAction().ConfigureAwait(true);
				await LoadManufacturersAction().ConfigureAwait(true);
				LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, $"{nameof(SelectMaterialFromPresetsDialogViewModel)}");
			}
			catch (Exception exc)
			{
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
				await dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
			}
			// Placed after the catch, so the decrement happens whether the sync succeeded or
			// failed.
			await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--, false).ConfigureAwait(true);
		}
		#endregion

		#region ManufacturerCommands

		public System.Windows.Input.ICommand LoadManufacturersCommand
		{
			get
			{
				return new RelayCommand(async (p) => await LoadManufacturersAction());
			}
		}

		async Task LoadManufacturersAction()
		{
			try
			{
				await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter++, false).ConfigureAwait(true);
				// A second call while a load is running returns here, yet IsBusyCounter is still
				// decremented before returning, so the counter stays balanced.
				if (IsLoadingManufacturers)
				{
					await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--, false).ConfigureAwait(true);
					return;
				}
				// The database query runs on a thread-pool thread, while every property change is
				// marshalled back to the UI thread through DispatchManager.
				await Task.Run(async () =>
				{
					await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingManufacturers = true, false).ConfigureAwait(true);

					List<Manufacturer> manufacturersTask = await DatabasePresetsHandler.Instance.GetManufacturersWithChildrenAsync().ConfigureAwait(true);
					await DispatchManager.UpdateUIThreadSaveAsync(() =>
					{
						Manufacturers = new ObservableCollection<Manufacturer>(manufacturersTask) ?? new();

						// A reload keeps a manufacturer the user already picked. Only an empty
						// selection falls back to the first manufacturer, or to null if the list
						// is empty, and then the filter is applied.
						if (SelectedManufacturer is null)
						{
							SelectedManufacturer = Manufacturers?.FirstOrDefault();
							FilterPrinters();
						}
						IsLoadingManufacturers = false;
					}, false).ConfigureAwait(true);
				}).ConfigureAwait(true);
			}
			catch (Exception exc)
			{
				// Clears the flag so that a failed load does not block every later load.
				await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingManufacturers = false, false).ConfigureAwait(true);
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
				await dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
			}
			await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--, false).ConfigureAwait(true);
		}

		public System.Windows.Input.ICommand LoadPrintersCommand
		{
			get
			{
				// Runs the material load.
				return new RelayCommand(async (p) => await LoadMaterialsAction());
			}
		}

		async Task LoadMaterialsAction()
		{
			try
			{
				await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter++, false).ConfigureAwait(true);
				if (IsLoadingMaterials)
				{
					await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--, false).ConfigureAwait(true);
					return;
				}
				await Task.Run(async () =>
				{
					await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingMaterials = true, false).ConfigureAwait(true);

					List<Material3d> materialsTask = await DatabasePresetsHandler.Instance.GetMaterialsWithChildrenAsync().ConfigureAwait(true);
					await DispatchManager.UpdateUIThreadSaveAsync(() =>
					{
						Materials = new ObservableCollection<Material3d>(materialsTask) ?? new();
						// Replaces MaterialViews with a view over the new list.
						CreateViewInfos();
						IsLoadingMaterials = false;
					}, false).ConfigureAwait(true);
				}).ConfigureAwait(true);
			}
			catch (Exception exc)
			{
				await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingMaterials = false, false).ConfigureAwait(true);
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
				await dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
			}
			await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--, false).ConfigureAwait(true);
		}


		public System.Windows.Input.ICommand OnSelectedManufacturerChangedCommand
		{
			get
			{
				return new RelayCommand((p) => OnSelectedManufacturerChangedAction(p));
			}
		}
		void OnSelectedManufacturerChangedAction(object parameter)
		{
			try
			{
				DispatchManager.UpdateUIThreadSave(() => IsBusyCounter++, false);
				// Only SelectionChanged event arguments trigger filtering; any other parameter
				// does nothing.
				if (parameter is not SelectionChangedEventArgs)
				{
					return;
				}
				FilterPrinters();
			}
			catch (Exception exc)
			{
				LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
				EventManager.Instance.LogError(exc);
			}
			DispatchManager.UpdateUIThreadSave(() => IsBusyCounter--, false);
		}
		#endregion


		public System.Windows.Input.ICommand SaveCommand { get; }
		private bool SaveCommand_CanExecute()
		{
			return SelectedMaterial != null;
		}

		public System.Windows.Input.ICommand CancelCommand { get; }

		#endregion

		#region Functions

		private void CreateViewInfos()
		{
			DispatchManager.UpdateUIThreadSave(() =>
			{
				// ToList copies Materials, so later changes to the Materials collection reach the
				// view only when this method runs again.
				MaterialViews = new CollectionViewSource() { Source = Materials.ToList() }.View;

			}, false);
		}

		private void FilterPrinters()
		{
			// Builds the view if none exists yet, for example when the manufacturer selection
			// changes before materials were wrapped.
			if (MaterialViews is null)
				CreateViewInfos();

			MaterialViews?.Refresh();
			ICollectionView viewResults = System.Windows.Data.CollectionViewSource.GetDefaultView(MaterialViews);
			viewResults.Filter = new Predicate<object>(o =>
			{
				if ((o as Material3d) is not Material3d filterInfo)
					return false;

				// When the material has a manufacturer, its Equals result decides. Only when it
				// has none does the right side run, as null == SelectedManufacturer?.Name. That is
				// true only when no manufacturer is selected or the selected one has a null name,
				// so materials without a manufacturer show up only then.
				return filterInfo.Manufacturer?.Equals(SelectedManufacturer) ?? filterInfo.Manufacturer?.Name == SelectedManufacturer?.Name;
			});
		}

		#endregion

		#region Implementations
		async Task OnDialogVisibleAsync()
		{
			// Entry point for the background load that the constructor starts.
			await LoadDatabaseSettingsAction();
		}
		#endregion
	}
}
