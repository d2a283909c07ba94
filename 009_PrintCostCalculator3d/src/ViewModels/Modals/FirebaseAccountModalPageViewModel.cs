/*
 * View model for a modal page that manages the signed-in Firebase account: logging out, deleting
 * the account, changing the password or display name, and reloading settings. Each async command
 * sets the busy flag and asks the user through ShellNavigator dialogs before calling
 * CurrentUser.User. Exceptions are logged through EventManager and not rethrown, and the busy flag
 * is cleared afterwards. Observed state such as CurrentUser, UserDisplayName and IsRefreshing is
 * changed inside DispatchManager dispatches. OnAppearing reloads settings only when IsStartUp is
 * false, then clears IsStartUp.
 */
using TelmeNia.Shared.Core.NavigationManager;

using TelmeNia.Shared.Core.Dispatch;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using PrintCostCalculator3d.Resources.Localization;


namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FirebaseAccountModalPageViewModel : AppViewModel
    {
        #region Constructor

        /// <summary>
        /// Keeps the injected dispatcher in Dispatcher, which the SetBusy and SetBusyAsync calls
        /// below receive.
        /// </summary>
        public FirebaseAccountModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
        }
        #endregion

        #region Command

        /// <summary>
        /// Logout is offered only while IsLoggedIn is true.
        /// </summary>
        private bool Logout_CanExecute
        {
            get => IsLoggedIn;
        }
        [RelayCommand(CanExecute = nameof(Logout_CanExecute))]
        private async Task Logout() => await LogoutFirebase();

        #region Delete

        [RelayCommand]
        private async Task DeleteAccountFirebase()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The account is deleted only if the user picks Delete; Cancel returns false and
                // falls through to clearing busy.
                if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDeleteAccountHeadline, Strings.DialogDeleteAccountContent, Strings.Delete, Strings.Cancel))
                {
                    if (CurrentUser?.User is not null)
                    {
                        // CurrentUser is cleared only after DeleteAsync completes; if it throws,
                        // the catch logs it and CurrentUser stays set.
                        await CurrentUser.User.DeleteAsync();
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            CurrentUser = null;
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            // Reached after success and after a logged exception alike, because the catch does not
            // rethrow, so busy is cleared in both cases.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Change Password
        [RelayCommand]
        private async Task ChangePasswordFirebase()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // cancelled separates cancelling the first prompt (null result, no message) from a
                // bad entry, which shows the mismatch alert.
                bool cancelled = false;
                string passwordRepeat = null;
                string password = await ShellNavigator.Instance.DisplayPromptAsync(
                    Strings.DialogEnterNewPasswordHeadline,
                    Strings.DialogEnterNewPasswordContent,
                    Strings.Continue,
                    Strings.Cancel);

                if (password is not null)
                {
                    passwordRepeat = await ShellNavigator.Instance.DisplayPromptAsync(
                        Strings.DialogRepeatNewPasswordHeadline,
                        Strings.DialogRepeatNewPasswordContent,
                        Strings.ChangePassword,
                        Strings.Cancel);
                }
                else
                    cancelled = true;
                if (!cancelled)
                {
                    // Example: entering "abc" then "abd" fails the equality and shows the mismatch
                    // alert; cancelling the second prompt leaves passwordRepeat null, which also
                    // shows it, as does an empty password or a missing user.
                    if (!string.IsNullOrEmpty(password) && password == passwordRepeat && CurrentUser?.User is not null)
                    {
                        await CurrentUser.User.ChangePasswordAsync(password);
                    }
                    else
                        await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogPasswordMissmatchHeadline, Strings.DialogPasswordMissmatchContent, Strings.OK);
                }
            }
            catch(Exception exc)
            { 
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Change Display name
        [RelayCommand]
        private async Task ChangeDisplayNameFirebase()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                string name = await ShellNavigator.Instance.DisplayPromptAsync(
                    Strings.DialogEnterNewNameHeadline,
                    Strings.DialogEnterNewNameContent,
                    Strings.Continue,
                    Strings.Cancel);
                // Cancel returns a null name and, like an empty name or a missing user, leads to
                // the invalid-name alert.
                if (!string.IsNullOrEmpty(name) && CurrentUser?.User is not null)
                {
                    await CurrentUser.User.ChangeDisplayNameAsync(name);
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // The shown name is read back from User.Info after the change rather than
                        // taken from the typed text; UserChangedMessage then notifies recipients
                        // on the default messenger.
                        UserDisplayName = CurrentUser.User.Info.DisplayName;
                        WeakReferenceMessenger.Default.Send(new Models.Messages.UserChangedMessage(CurrentUser));
                    });
                }
                else
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogNameInvalidOrEmptyHeadline, Strings.DialogNameInvalidOrEmptyContent, Strings.OK);
                }
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Refresh
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private void Refresh()
        {
            try
            {
                SetBusy(true, Dispatcher);
                LoadSettings();
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            // Busy and IsRefreshing are reset on the dispatcher even if LoadSettings threw;
            // clearing IsRefreshing re-enables RefreshCommand through NotifyCanExecuteChangedFor.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        private bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        #endregion

        /// <summary>
        /// Generates IsRefreshing; each change makes RefreshCommand re-query
        /// RefreshCommand_CanExcecute.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing = false;

        #endregion

        #region Functions
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // Settings are not reloaded on the first appearance; IsStartUp is cleared in the
                // dispatch below, so later appearances reload.
                if (!IsStartUp)
                {
                    LoadSettings();
                }

            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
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
