/*
 * Lists worksteps and lets the user refresh, filter, sort and delete them. Every change of Filter,
 * whether it comes from a navigation query, ClearFilter or a binding, goes through OnFilterChanged
 * and FilterListView to a background Refresh that reloads from the database. Deleting flags each
 * selected workstep as deleted, saves it, and swaps in a new collection without those items.
 * Loading and later appearances reload only while AppData.DataChanged is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Dispatch;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Enums;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Syncfusion.Maui.DataSource;
using PrintCostCalculator3d.Models.Singleton;

namespace PrintCostCalculator3d.ViewModels
{
	public partial class WorkstepPageViewModel : AppViewModel, IQueryAttributable
	{
		public WorkstepPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
		{
			Dispatcher = dispatcher;
			Provider = provider;

			// The base view model gets Refresh as its OnDataChanged callback.
			OnDataChanged = Refresh;
		}

		#region Methods
		public void ApplyQueryAttributes(IDictionary<string, object> query)
		{
			// Only a FilterWorkstep passed under the "filter-worksteps" key is taken. Any other
			// value, or a missing key, leaves the current filter unchanged.
			if (query.TryGetValue("filter-worksteps", out object? obj))
			{
				if (obj is FilterWorkstep filter)
				{
					Filter = filter;
					OnPropertyChanged(nameof(Filter));
				}
			}
		}


		private void Worksteps_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(nameof(Worksteps));
		}

		#region Commands
		/// <summary>
		/// Busy and IsRefreshing are reset in the dispatched block after the try, so a failed load
		/// still ends the refresh.
		/// </summary>
		[RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
		async Task Refresh()
		{
			try
			{
				await SetBusyAsync(true, Dispatcher);
				await LoadWorkstepsFromDatabase();
			}
			catch (Exception e)
			{
				EventLogger.EventManager.Instance.LogError(e);
			}
			await DispatchManager.Instance.DispatchAsync(() =>
			{
				SetBusy(false);
				IsRefreshing = false;
			});
		}

		/// <summary>
		/// The command stays disabled while IsRefreshing is true. NotifyCanExecuteChangedFor
		/// re-checks it each time the flag changes.
		/// </summary>
		bool RefreshCommand_CanExcecute() => !IsRefreshing;

		[ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
		bool isRefreshing;

		[RelayCommand]
		async Task DeleteSelection()
		{
			try
			{
				await SetBusyAsync(true, Dispatcher);
				// An empty or null selection skips the dialog. Declining the dialog changes
				// nothing.
				if (SelectedWorkstepList != null && SelectedWorkstepList.Count > 0)
				{
					if (await ShellNavigator.Instance.DisplayAlertAsync(
						PrintCostCalculator3d.Resources.Localization.Strings.DialogDeleteItemsHeadline,
						string.Format(PrintCostCalculator3d.Resources.Localization.Strings.DialogDeleteItemsFormatedContent, SelectedWorkstepList.Count.ToString()),
						PrintCostCalculator3d.Resources.Localization.Strings.Delete,
						PrintCostCalculator3d.Resources.Localization.Strings.Close))
					{
						List<Workstep> worksteps = [.. Worksteps];
						// The selection is copied first because it is cleared afterwards; only
						// entries that are Workstep instances are removed, each flagged deleted
						// and saved, as DeleteItem does.
						var itemsToDelete = new System.Collections.ArrayList(SelectedWorkstepList);
						for (int i = 0; i < itemsToDelete.Count; i++)
						{
							if (itemsToDelete[i] is Workstep workstep)
							{
								worksteps.Remove(workstep);
								workstep.IsDeleted = true;
								await DatabaseHandler.Instance.SetWorkstepAsync(workstep);
							}
						}
						// Worksteps is replaced by a new collection rather than edited in place.
						// With 5 shown and 2 deleted, the new collection holds the other 3 and the
						// selection is emptied.
						await DispatchManager.Instance.DispatchAsync(() =>
						{
							SelectedWorkstepList.Clear();
							OnPropertyChanged(nameof(SelectedWorkstepList));
							ObservableCollection<Workstep> collection = [];
							foreach (Workstep variable in worksteps)
							{
								collection.Add(variable);
							}
							Worksteps = collection;
						});
					}
				}
			}
			catch (Exception e)
			{
				EventLogger.EventManager.Instance.LogError(e);
			}
			await SetBusyAsync(false, Dispatcher);
		}

		#region Filter
		/// <summary>
		/// Starts Refresh on the thread pool without awaiting it. A null filter triggers no reload.
		/// </summary>
		void FilterListView()
		{
			if (Filter is not null)
			{
				Task.Run(Refresh);
			}
		}

		[ObservableProperty]
		FilterWorkstep? filter = new()
		{
			Identifier = FilterIdentifier.Workstep
		};

		[ObservableProperty]
		bool isSearching;

		[ObservableProperty]
		string searchText = string.Empty;

		[ObservableProperty]
		FilterIdentifier filterIdentifier = FilterIdentifier.Workstep;

		#endregion
		#region Sorting
		[ObservableProperty]
		SortDescriptor? defaultSortDescriptor = new() { PropertyName = "Name", Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending };

		[RelayCommand]
		void ClearFilter()
		{
			try
			{
				// The new filter is inactive but not null, so assigning it reloads the list
				// through OnFilterChanged.
				DispatchManager.Instance.Dispatch(() =>
				{
					SetBusy(true);
					Filter = new FilterWorkstep() { Identifier = FilterIdentifier.Workstep, IsActive = false };
				});
			}
			catch (Exception e)
			{
				EventLogger.EventManager.Instance.LogError(e);
			}
			SetBusy(false, Dispatcher);
		}

		[RelayCommand]
		void ExecuteSort()
		{
			try
			{
				SetBusy(true, Dispatcher);
				// Flips the direction: Ascending becomes Descending, and Descending or a null
				// descriptor becomes Ascending. Since the default is Name descending, the first
				// run sorts Name ascending.
				bool IsAcending = false;
				if (DefaultSortDescriptor is not null)
				{
					IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
				}
				DispatchManager.Instance.Dispatch(() =>
				{
					// A new descriptor is assigned instead of changing the old one, so the
					// property raises its change notification.
					DefaultSortDescriptor = new()
					{
						PropertyName = "Name",
						Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending,
					};
				});
			}
			catch (Exception e)
			{
				EventLogger.EventManager.Instance.LogError(e);
			}
			SetBusy(false, Dispatcher);
		}
		#endregion
		#endregion
		#region Events

		public void Pages_Loaded(object? sender, EventArgs e)
		{
			// The load runs on the thread pool without being awaited, and its errors are logged
			// inside OnLoadedAsync.
			Task.Run(OnLoadedAsync);
		}

		async Task OnLoadedAsync()
		{
			try
			{
				if (AppData.DataChanged)
				{
					await Task.Run(Refresh);
					// The flag is cleared and LastRefresh is stamped only after the refresh has
					// finished.
					AppData.DataChanged = false;
					AppData.LastRefresh = DateTime.Now;
				}
				await base.OnLoadedAsync();
			}
			catch (Exception e)
			{
				EventLogger.EventManager.Instance.LogError(e);
			}
		}
		public void OnAppearing()
		{
			try
			{
				base.OnAppearing();
				SetBusy(true, Dispatcher);
				// The first appearance does no reload. Later ones reload the settings and start
				// OnLoadedAsync in the background without awaiting it, so the busy state below is
				// cleared before that load ends.
				if (!IsStartUp)
				{
					LoadSettings();
					Task.Run(OnLoadedAsync);
				}
				DispatchManager.Instance.Dispatch(() =>
				{
					IsStartingUp = false;
					IsStartUp = false;
				});
			}
			catch (Exception e)
			{
				EventLogger.EventManager.Instance.LogError(e, true);
			}
			SetBusy(false, Dispatcher);
		}

		#endregion
		#endregion

		#region Property Changed listener
		partial void OnFilterChanged(FilterWorkstep? value)
		{
			FilterListView();
		}

		#endregion
	}
}
