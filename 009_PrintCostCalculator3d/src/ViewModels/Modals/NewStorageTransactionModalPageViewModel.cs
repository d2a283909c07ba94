/*
 * View model for a modal page that records a stock movement of a storage item at a storage
 * location, or edits an existing transaction. Navigation query values fill the location, item,
 * calculation and transaction. Setting a transaction switches to edit mode and copies its date,
 * amount and unit into the editable fields. Save either writes those fields back onto that
 * transaction or, for a new entry, adds to or takes from the location's stock depending on the
 * sign of Amount, then stores the location with its children and navigates back. Refresh and the
 * load handlers read the item's transactions from the database and replace StorageTransactions on
 * the dispatcher.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.ViewModels.Pages;
using PrintCostCalculator3d.Views.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using PrintCostCalculator3d.Models.Filtering.Custom;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Models.Settings;
using TelmeNia.Print3d.Core.Enums;
using System.Collections;

namespace PrintCostCalculator3d.ViewModels.Modals
{
	public partial class NewStorageTransactionModalPageViewModel : AppViewModel, IQueryAttributable
	{
		#region Methods
		public void ApplyQueryAttributes(IDictionary<string, object> query)
		{
			// Each key is applied only when present and of the expected type; other values are
			// ignored. The transaction is applied last, so its change handler runs after location
			// and item are set.
			if (query.TryGetValue("storage-location", out object data) && data is Storage3dLocation location)
			{
				StorageLocation = location;
				// The generated setter raises this only when the value differs, so this call also
				// notifies when the same instance is passed again.
				OnPropertyChanged(nameof(StorageLocation));
			}
			if (query.TryGetValue("storage-item", out object item) && item is Storage3dItem storageItem)
			{
				StorageItem = storageItem;
				OnPropertyChanged(nameof(StorageItem));
			}
			if (query.TryGetValue("calculation", out object calc) && calc is Calculation3dEnhanced calculation)
			{
				Calculation = calculation;
				OnPropertyChanged(nameof(Calculation));
			}
			if (query.TryGetValue("storage-transaction", out object calc2) && calc2 is Storage3dTransaction transaction)
			{
				StorageTransaction = transaction;
				OnPropertyChanged(nameof(StorageTransaction));
			}
		}
		#endregion

		#region Localization
		#endregion

		#region Filter
		#endregion

		#region Additional
		#endregion

		#region Events
		#endregion

		#region Properties
		[ObservableProperty]
		bool hasChanges = false;
		[ObservableProperty]
		bool isEdit = false;
		[ObservableProperty]
		bool showAdditionalAttributes = true;
		partial void OnShowAdditionalAttributesChanged(bool value)
		{
			// IsLoading is true while LoadSettings restores the value, which keeps that restore
			// from being saved straight back to settings.
			if (!IsLoading)
			{
				SettingsApp.Material_ShowAdditionalAttributes = value;
				SettingsApp.SaveSetting((setting) => SettingsApp.Material_ShowAdditionalAttributes);
			}
		}
		[ObservableProperty]
		Storage3dTransaction storageTransaction = default!;
		partial void OnStorageTransactionChanged(Storage3dTransaction value)
		{
			// A null transaction means create mode; a non-null one loads its values into the form.
			IsEdit = value != null;
			if (IsEdit)
			{
				LoadItemForEdit();
			}
		}
		[ObservableProperty]
		[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
		Storage3dItem storageItem = default!;
		partial void OnStorageItemChanged(Storage3dItem value)
		{
			
		}
		[ObservableProperty]
		[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
		Storage3dLocation storageLocation = default!;
		[ObservableProperty]
		[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
		Calculation3dEnhanced calculation = default!;
		partial void OnCalculationChanged(Calculation3dEnhanced value)
		{
			
		}
		[ObservableProperty]
		FilterStorage3dLocation filter = default!;
		partial void OnFilterChanged(FilterStorage3dLocation value)
		{
			// A null filter is replaced with a new one before Refresh is queued.
			FilterListView();
		}

		[ObservableProperty]
		Guid id = Guid.NewGuid();
		[ObservableProperty]
		[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
		DateTimeOffset date = DateTimeOffset.Now;
		[ObservableProperty]
		[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
		double amount = 1.0;
		[ObservableProperty]
		[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
		Unit unit = Unit.Piece;
		#endregion

		#region Constructor
		public NewStorageTransactionModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
		{
			Dispatcher = dispatcher;
			Provider = provider;
			LoadSettings();
		}
		#endregion

		#region ICommands & Actions
		[ObservableProperty]
		FilterIdentifier filterIdentifier = FilterIdentifier.Storage;
		[ObservableProperty]
		Syncfusion.Maui.DataSource.SortDescriptor defaultSortDescriptor= new()
		{
			Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
			PropertyName = nameof(Storage3dItem.Name),
		};
		[ObservableProperty]
        IList selectedList = new ArrayList();
		#endregion

		#region Tasks
		private void LoadSettings()
		{
			base.LoadSettings();

			// Wrapping the assignment in IsLoading stops OnShowAdditionalAttributesChanged from
			// saving the value it just read.
			IsLoading = true;
			ShowAdditionalAttributes = SettingsApp.Material_ShowAdditionalAttributes;
			IsLoading = false;
		}

		[RelayCommand]
		private async Task Refresh()
		{
			try
			{
				await SetBusyAsync(true, Dispatcher);
				if(StorageItem is not null)
				{
					Storage3dItem? item = await DatabaseHandler.Instance.GetStorageItemWithChildrenAsync(StorageItem.Id);
					// Transactions are gathered off the UI thread, then copied into a fresh
					// collection inside the dispatched action, so StorageTransactions is replaced
					// as a whole on the dispatcher rather than changed in place.
					ObservableCollection<Storage3dTransaction> transactions = new();
					foreach (var transaction in item.Transactions)
					{
						transactions.Add(transaction);
					}
					await DispatchManager.Instance.DispatchAsync(() =>
					{
						ObservableCollection<Storage3dTransaction> t = new();
						foreach (var transaction in transactions)
						{
							t.Add(transaction);
						}
						StorageTransactions = t;
					});
				}
			}
			catch(Exception exc)
			{
				EventManager.Instance.LogError(exc);
			}
			// Runs after both success and a logged failure, so busy and IsRefreshing are always
			// cleared.
			await DispatchManager.Instance.DispatchAsync(() =>
			{
				SetBusy(false);
				IsRefreshing = false;
			});
		}
		private bool SaveCommand_CanExcecute()
		{
			// Zero would be neither an addition nor a withdrawal; a negative amount such as -2 is
			// allowed and takes 2 from stock.
			return StorageItem is not null && Amount != 0;
		}
		[RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
		private async Task Save()
		{
			try
			{
				await SetBusyAsync(true, Dispatcher);
				await DispatchManager.Instance.DispatchAsync(() =>
				{
					// Editing changes the existing transaction in place and does not call the
					// location's stock methods.
					if(IsEdit)
					{
                        if (StorageTransaction is not null)
                        {

                            StorageTransaction.DateTime = Date;
                            StorageTransaction.Amount = Amount;
                            StorageTransaction.Unit = Unit;
						}
                    }
					else
					{
						if (StorageItem is not null)
						{
							// The sign picks the operation: Amount 3 calls AddToStock(item, 3,
							// unit), Amount -3 calls TakeFromStock(item, 3, unit) with the
							// magnitude. With no location, StorageTransaction becomes null.
							if (Amount > 0)
								StorageTransaction = StorageLocation?.AddToStock(StorageItem, Amount, Unit);
							else if(Amount < 0)
								StorageTransaction = StorageLocation?.TakeFromStock(StorageItem, -Amount, Unit);
							// Assigning a non-null StorageTransaction above sets IsEdit to true
							// through its change handler, so it is reset here to keep the later
							// branch on the create path.
							IsEdit = false;
						}
					}
				});
				// Both branches store the whole location with its children, which includes the
				// changed or new transaction.
				if (StorageLocation is not null)
				{
					if (IsEdit)
					{
						await DatabaseHandler.Instance.SetStorageLocationWithChildrenAsync(StorageLocation);
					}
					else
					{
						await DatabaseHandler.Instance.SetStorageLocationWithChildrenAsync(StorageLocation);
					}
				}
				// The flag makes the next OnLoadedAsync run a full Refresh.
				AppData.DataChanged = true;
				// The saved transaction is handed back to the previous page under the same key
				// this page reads in ApplyQueryAttributes.
				if(StorageTransaction is not null)
					await ShellNavigator.Instance.GoBackAsync(new() { { "storage-transaction", StorageTransaction } });
				else
					await ShellNavigator.Instance.GoBackAsync();
			}
			catch(Exception e)
			{
				EventManager.Instance.LogError(e);
			}
			// Busy is cleared whether saving succeeded or failed.
			await SetBusyAsync(false, Dispatcher);
		}
		private void LoadItemForEdit()
		{
			try
			{
				if(StorageTransaction is not null)
				{
					// Setting Date and Amount re-evaluates whether SaveCommand can run.
					Id = StorageTransaction.Id;
					Date = StorageTransaction.DateTime;
					Amount = StorageTransaction.Amount;
					Unit = StorageTransaction.Unit;
				}
			}
			catch(Exception exc)
			{
				EventManager.Instance.LogError(exc);
			}
		}
		private void FilterListView()
		{
			if (Filter is null)
			{
				Filter = new FilterStorage3dLocation();
			}
			// Refresh runs on the thread pool and is not awaited.
			Task.Run(Refresh);
		}
		#endregion

		#region Events
		public void Pages_Loaded(object sender, EventArgs e)
		{
			Task.Run(OnLoadedAsync);
		}
		private async Task OnLoadedAsync()
		{
			try
			{
				// After a data change, a full Refresh runs and the method returns early, skipping
				// base.OnLoadedAsync.
				if (AppData.DataChanged)
				{
					await Task.Run(Refresh);
					AppData.LastRefresh = DateTime.Now;
					AppData.DataChanged = false;
					return;
				}
				else if(StorageItem is not null)
				{
					Storage3dItem? item = await DatabaseHandler.Instance.GetStorageItemWithChildrenAsync(StorageItem.Id);
					List<Storage3dTransaction> transactions = item.Transactions;
					await DispatchManager.Instance.DispatchAsync(() =>
					{
						ObservableCollection<Storage3dTransaction> t = new();
						foreach (var transaction in transactions)
						{
							t.Add(transaction);
						}
						StorageTransactions = t;
					});
				}
				
				await base.OnLoadedAsync();
			}
			catch (Exception exc)
			{
				EventManager.Instance.LogError(exc, true);
			}
		}
		public void OnAppearing()
		{
			try
			{
				base.OnAppearing();
				SetBusy(true, Dispatcher);
				// On the first appearance loading is left out; IsStartUp is cleared afterwards on
				// the dispatcher so later appearances reload settings and data.
				if (!IsStartUp)
				{
					LoadSettings();
					Task.Run(OnLoadedAsync);
				}
			}
			catch (Exception exc)
			{
				EventManager.Instance.LogError(exc);
			}
			// Runs after the try block whether or not it threw, ending the busy state set above.
			DispatchManager.Instance.Dispatch(() =>
			{
				IsStartUp = false;
				SetBusy(false);
			});
		}
		#endregion
	}
}
