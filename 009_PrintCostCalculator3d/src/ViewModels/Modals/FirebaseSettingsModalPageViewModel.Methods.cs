/*
 * Drives the Firebase consent modal. It loads four consent flags from SettingsApp into the
 * observable properties, writes each user change back to SettingsApp and persists it, and reloads
 * on pull-to-refresh and when the page appears. LoadSettings raises IsLoading while it copies, so
 * the change handlers skip saving values that were just read. Refresh and OnAppearing both mark
 * the page busy, reload, log any exception, and then clear the busy state through DispatchManager.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using System;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FirebaseSettingsModalPageViewModel : AppViewModel
    {
        #region Commands


        /// <summary>
        /// The command is enabled only while IsRefreshing is false, and the generated IsRefreshing
        /// setter re-queries it, so a second refresh cannot start until the dispatched reset below
        /// has run.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        void Refresh()
        {
            try
            {
                SetBusy(true, Dispatcher);

                LoadSettings();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // This runs whether loading succeeded or threw, so the busy state and the refresh
            // indicator are cleared either way; setting IsRefreshing back to false also re-enables
            // the command.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Calls the base loader first and then copies the stored consent values; IsLoading
        /// brackets the copy so the On...Changed handlers do not write each value straight back to
        /// storage.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            AcceptFirebaseTermsOfService = SettingsApp.Firebase_AcceptFirebaseTermsOfService;
            AcceptFirebaseDataProcessing = SettingsApp.Firebase_AcceptFirebaseDataProcessing;
            AcceptFirebaseRealtimeDatabase = SettingsApp.Firebase_AcceptFirebaseRealtimeDatabase;
            AcceptFirebaseDisclaimer = SettingsApp.Firebase_AcceptFirebaseDisclaimer;
            IsLoading = false;
        }

        bool RefreshCommand_CanExcecute() => !IsRefreshing;

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                base.SetBusy(true, Dispatcher);
                // The constructor already loaded settings, so the first appearance skips the
                // reload; once the dispatched block clears IsStartUp, every later appearance
                // reloads.
                if (!base.IsStartUp)
                    LoadSettings();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                base.IsStartUp = false;
                base.SetBusy(false);
            }, false);
        }
        #endregion

        #region On Prop Changed
        /// <summary>
        /// Saves only changes made outside LoadSettings. Withdrawing this consent clears
        /// EnableFirebase even during loading, so a stored false flag also switches Firebase off;
        /// the three handlers below follow the same pattern.
        /// </summary>
        partial void OnAcceptFirebaseTermsOfServiceChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Firebase_AcceptFirebaseTermsOfService = value;
                // Persists the value just written to SettingsApp, so it must come after that
                // assignment.
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseTermsOfService, null, null);
            }
            if (!value)
                EnableFirebase = false;
        }
        partial void OnAcceptFirebaseDataProcessingChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Firebase_AcceptFirebaseDataProcessing = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseDataProcessing, null, null);
            }
            if (!value)
                EnableFirebase = false;
        }
        partial void OnAcceptFirebaseRealtimeDatabaseChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Firebase_AcceptFirebaseRealtimeDatabase = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseRealtimeDatabase, null, null);
            }
            if (!value)
                EnableFirebase = false;
        }
        partial void OnAcceptFirebaseDisclaimerChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Firebase_AcceptFirebaseDisclaimer = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseDisclaimer, null, null);
            }
            if (!value)
                EnableFirebase = false;
        }

        #endregion
    }
}
