/*
 * View model for a store modal that shows three supporter products, a pro upgrade and a
 * subscription, each with a name and a price that start at hard-coded defaults. The constructor
 * loads settings with IsLoading raised. OnAppearing either reloads settings or runs Refresh, which
 * copies store product names and prices into the bound properties on the UI thread. Each command
 * raises the busy state through SetBusyAsync, logs any exception through EventManager instead of
 * rethrowing it, and clears busy after the catch, so busy is reset even when the work fails.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Plugin.InAppBilling;
using System;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Utilities;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class InAppPurchaseStoreModalPageViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// A change here re-evaluates RefreshCommand's CanExecute, so the command is disabled while
        /// a refresh is running.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; }
        [ObservableProperty]
        public partial bool HasChanges { get; set; } = false;
        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;
        [ObservableProperty]
        public partial bool AskOnLeaving { get; set; } = true;


        /// <summary>
        /// These defaults stay in place until Refresh overwrites them: product positions 0, 1 and 2
        /// fill P1, P2 and P3, and position 3 fills Pro.
        /// </summary>
        [ObservableProperty]
        public partial string P1LocalizedName { get; set; } = "Small Supporter";
        [ObservableProperty]
        public partial string P1LocalizedPrice { get; set; } = "$0.99";

        [ObservableProperty]
        public partial string P2LocalizedName { get; set; } = "Supporter";
        [ObservableProperty]
        public partial string P2LocalizedPrice { get; set; } = "$1.99";
        [ObservableProperty]
        public partial string P3LocalizedName { get; set; } = "Big Supporter";
        [ObservableProperty]
        public partial string P3LocalizedPrice { get; set; } = "$2.99";

        [ObservableProperty]
        public partial string ProLocalizedName { get; set; } = "Pro Upgrade";
        [ObservableProperty]
        public partial string ProLocalizedPrice { get; set; } = "$3.99";

        /// <summary>
        /// Refresh's switch never assigns the S1 fields, so they keep these defaults.
        /// </summary>
        [ObservableProperty]
        public partial bool S1Active { get; set; } = false;
        [ObservableProperty]
        public partial string S1LocalizedName { get; set; } = "Monthly Supporter";
        [ObservableProperty]
        public partial string S1LocalizedPrice { get; set; } = "$0.99";
        #endregion

        #region Ctor
        /// <summary>
        /// IsLoading is set only around LoadSettings, so the load runs with the flag raised and the
        /// flag is cleared once it returns.
        /// </summary>
        public InAppPurchaseStoreModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            // The stored dispatcher is the one passed to every SetBusyAsync call below.
            Dispatcher = dispatcher;
            IsLoading = true;
            LoadSettings();
            IsLoading = false;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Save persists nothing itself and returns whatever Back returns.
        /// </summary>
        [RelayCommand]
        async Task<bool> Save()
                    => await Back();

        /// <summary>
        /// The generated RefreshCommand finds this method through the nameof in the attribute, so
        /// renaming it means updating that attribute too.
        /// </summary>
        bool RefreshCommand_CanExcecute() => !IsRefreshing;

        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                List<InAppBillingProduct> products = [];
                for (int i = 0; i < products?.Count; i++)
                {
                    InAppBillingProduct product = products[i];
                    // Each assignment is marshalled to the UI thread because these properties are
                    // bound to the view.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // The list index picks the target: for example, the product at index 2
                        // sets P3LocalizedName and P3LocalizedPrice, and index 4 or higher matches
                        // no case and is ignored.
                        switch (i)
                        {
                            case 0:
                                {
                                    P1LocalizedName = product.Name;
                                    P1LocalizedPrice = product.LocalizedPrice;
                                }
                                break;
                            case 1:
                                {
                                    P2LocalizedName = product.Name;
                                    P2LocalizedPrice = product.LocalizedPrice;
                                }
                                break;
                            case 2:
                                {
                                    P3LocalizedName = product.Name;
                                    P3LocalizedPrice = product.LocalizedPrice;
                                }
                                break;
                            case 3:
                                {
                                    ProLocalizedName = product.Name;
                                    ProLocalizedPrice = product.LocalizedPrice;
                                }
                                break;

                        }
                    });
                }
            }
            catch(Exception exc)
            {
                // The exception is logged and swallowed, so the reset block below still runs.
                EventManager.Instance.LogError(exc);
            }
            // Clearing IsRefreshing on the dispatcher also re-enables RefreshCommand through the
            // NotifyCanExecuteChangedFor attribute.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        async Task PurchaseInAppProduct(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The as cast yields null rather than throwing when the parameter is not a string.
                _ = parameter as string;
            }
            catch(Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        async Task PurchaseProUpgrade(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
            }
            catch(Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        async Task PurchaseSubscriptionProduct(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                _ = parameter as string;
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        #endregion

        #region Functions

        /// <summary>
        /// onPurchaseSucceed is optional and defaults to null.
        /// </summary>
        async Task PurchaseInAppProductAsync(string productId, Func<Task> onPurchaseSucceed = null)
        {
            try
            {
                 await SetBusyAsync(true, Dispatcher);

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// On the first appearance, while IsStartUp is true, this refreshes the store data; on
        /// later appearances it only reloads settings.
        /// </summary>
        public async Task OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await SetBusyAsync(true,Dispatcher);
                // Refresh clears busy at its end, and the dispatched block below clears it again
                // for the LoadSettings path.
                if(!IsStartUp)
                    LoadSettings();
                else
                    await Refresh();

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This dispatch is not awaited, so OnAppearing can return before IsStartUp is cleared
            // on the UI thread.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
