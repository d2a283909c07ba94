/*
 * Backs a modal page that creates a workstep category or edits one received through navigation. A
 * category passed under the "workstepcategory" key switches the view model into edit mode and
 * copies its Id and Name into the bound fields. Save is enabled only while Name is non-empty. It
 * stores the category, sets AppData.DataChanged and navigates back with the category under the
 * same key. Loading and appearing reload from the database only while that flag is set.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.ViewModels.Pages;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewWorkstepCategoryModalPageViewModel : AppViewModel, IQueryAttributable
    {
		#region Properties

		[ObservableProperty]
        Guid _id = Guid.NewGuid();
        [ObservableProperty]
        bool _isEdit = false;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        string _name = string.Empty;

        [ObservableProperty]
        WorkstepCategory _workstepCategory = default;
        /// <summary>
        /// Runs only when the setter receives a different instance. Null clears IsEdit and leaves
        /// Id and Name as they were.
        /// </summary>
        partial void OnWorkstepCategoryChanged(WorkstepCategory value)
        {
            IsEdit = value != null;
            if (IsEdit)
            {
                LoadItemForEdit();
            }
        }

        [ObservableProperty]
        IList _selectedAttributeList = new ArrayList();
        #endregion

        #region Constructor
        public NewWorkstepCategoryModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider; 
        }
        #endregion

        #region SubClasses

        #endregion

        #region Methods
        void WorkstepCategories_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(WorkstepCategories));
        }
        [RelayCommand]
		async Task Refresh()
		{
            try
            {
                await SetBusyAsync();

                await LoadWorkstepCategoriesFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Placed after the catch, so the busy state and refresh indicator are reset even when
            // loading throws.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// A null Name makes the comparison false, and "" is false too; "PLA" (length 3) is true.
        /// Every change to Name re-evaluates this.
        /// </summary>
        private bool SaveCommand_CanExcecute() => Name?.Length > 0;


        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync();
                // The category is changed on the dispatcher because assigning WorkstepCategory
                // raises property notifications.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    if (IsEdit && WorkstepCategory != null)
                    {
                        WorkstepCategory.Name = Name;
                        
                    }
                    else
                    {
                        // This assignment triggers OnWorkstepCategoryChanged, which sets IsEdit
                        // and copies the same Id and Name back. A second Save therefore updates
                        // this instance instead of creating another.
                        WorkstepCategory = new WorkstepCategory()
                        {
                            Id = Id,
                            Name = Name
                        };
                    }
                });

                await DatabaseHandler.Instance.SetWorkstepCategoryWithChildrenAsync(WorkstepCategory);

                // Makes the next OnLoadedAsync reload the categories.
                AppData.DataChanged = true;
               

                // The caller gets the saved category under the key ApplyQueryAttributes reads.
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() 
                {
                    {"workstepcategory", WorkstepCategory }
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false);
        }

        private void LoadItemForEdit()
        {
            try
            {
                if (WorkstepCategory != null)
                {
                    Id = WorkstepCategory.Id;
                    Name = WorkstepCategory.Name;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Used for navigator
        /// </summary>
        /// <param name="query"></param>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("workstepcategory", out var value))
            {
                if(value is WorkstepCategory workstepCategory)
                {
                    WorkstepCategory = workstepCategory;
                    // Raises the notification even when the same instance arrives again; in that
                    // case the setter stays silent and the change handler does not run.
                    OnPropertyChanged(nameof(WorkstepCategory));
                }
            }
        }
        public void Pages_Loaded(object sender, EventArgs e)
        {
            _ = Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // Skips the reload unless something was saved since the last refresh. Afterwards
                // it records the time and clears the flag.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync().ConfigureAwait(true);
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
				// On the first appearance, settings are not loaded and no reload starts. The
				// dispatched block below then clears IsStartUp, so later appearances do both.
				if (!IsStartUp)
				{
                    LoadSettings();
                   _ = Task.Run(OnLoadedAsync);
                }

			}
			catch (Exception exc)
			{
                EventManager.Instance.LogError(exc, false);
			}

            // Runs even after a logged exception. OnLoadedAsync is not awaited, so busy is cleared
            // without waiting for it.
            DispatchManager.Instance.Dispatch(() => 
            {
                IsStartUp = false;
                SetBusy(false);
            });
		}
        #endregion
    }
}
