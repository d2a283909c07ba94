/*
 * View model for a quick-start modal that holds a collection of TutorialStep items and a current
 * index. Settings are loaded in the constructor, again by the refresh command, and again on every
 * appearance after the first. Loading is wrapped in a busy state that is cleared through the
 * dispatcher even when loading throws. Save only navigates back.
 */
using TelmeNia.Shared.Core.Documentation;
using Microsoft.Maui.Dispatching;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    /// <summary>
    /// Defines the quick start modal page view model class.
    /// </summary>
    public partial class QuickStartModalPageViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// A change to IsRefreshing makes RefreshCommand re-check RefreshCommand_CanExcecute, so
        /// the command stays disabled while a refresh is in progress.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing;
        [ObservableProperty]
        int index;

        [ObservableProperty]
        ObservableCollection<TutorialStep> steps = [];
        #endregion

        #region Constructor
        public QuickStartModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // IsLoading is true only for the duration of the initial LoadSettings call.
            IsLoading = true;

            LoadSettings();

            IsLoading = false;
        }
        #endregion

        #region Commands
        [RelayCommand]
        async Task Save() => await Back();
        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        void Refresh()
        {
            try
            {
                // The busy state is set before loading so that it covers the whole reload.
                SetBusy(true, Dispatcher);

                LoadSettings();
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            // This runs after both a successful load and a logged failure, so the busy flag and
            // IsRefreshing are reset and the command is enabled again.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        #endregion

        #region Lifecycle
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // While IsStartUp is set, loading is skipped because the constructor has already
                // called LoadSettings. The dispatched block below clears the flag, so later
                // appearances reload.
                if (!IsStartUp)
                    LoadSettings();
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
