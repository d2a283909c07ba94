/*
 * A settings page view model that mirrors the calculator's default project-name options from
 * SettingsApp into observable properties, writes each user edit back, saves it and rebuilds a live
 * preview of the resulting name. LoadSettings copies the stored values in while IsLoading is true,
 * so the change handlers skip saving during that copy but still refresh the preview. A
 * user-data-changed event from FirebaseHandler triggers a reload on the dispatcher. The reset
 * command restores the stored defaults only after the user confirms.
 */
using TelmeNia.Core.Utilities;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using TelmeNia.Maui;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCalculatorProjectNamePageViewModel : AppViewModel
    {
        #region Variables

        [ObservableProperty]
        string projectName = string.Empty;

        [ObservableProperty]
        string previewProjectName = string.Empty;

        [ObservableProperty]
        bool autosetProjectNameToDefault = false;

        [ObservableProperty]
        bool addIncrementalNumber = true;

        [ObservableProperty]
        int incrementalNumber = 1;

        [ObservableProperty]
        bool addTimeStamp = true;
        #endregion

        #region Constructor
        public SettingsCalculatorProjectNamePageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // The finalizer removes this handler from the FirebaseHandler event.
            FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();
        }

        ~SettingsCalculatorProjectNamePageViewModel()
        {
            FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Order matters: IsLoading must be raised before the assignments and lowered after them,
        /// or each OnXChanged handler would save back the value it has just read.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;

            ProjectName = SettingsApp.Calculator_DefaultPrintJobName;
            AddIncrementalNumber = SettingsApp.Calculator_AddIncrementalNumber;
            AutosetProjectNameToDefault = SettingsApp.Calculator_AutosetProjectNameToDefault;
            IncrementalNumber = SettingsApp.Calculator_IncrementalNumber;
            AddTimeStamp = SettingsApp.Calculator_AddTimeStamp;
            IsLoading = false;
        }

        private void Instance_UserDataChanged(object? sender, EventArgs e)
        {
            // Load after login, etc...
            base.Instance_UserDataChanged(sender, e);
            // Setters run inside the dispatched action so bound UI updates on the dispatcher
            // thread. Only UserDataChangedEventArgs triggers a reload; any other EventArgs is
            // ignored.
            DispatchManager.Instance.Dispatch(() =>
            {
                if (e is UserDataChangedEventArgs)
                {
                    LoadSettings();
                }
            });
        }
        #endregion

        #region Commands

        [RelayCommand]
        async Task ClearAllSettings()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Defaults are loaded only when the dialog returns true, which is the Reset
                // choice; Close leaves the settings unchanged.
                if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogResetHeadline, Strings.DialogResetContent, Strings.Reset, Strings.Close))
                {
                    MauiSettingsGeneric<SettingsApp>.LoadDefaultSettings(null, null);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Placed after the try/catch so the busy flag is cleared whether the dialog succeeded
            // or threw.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Functions

        void UpdatePreviewProjectName()
        {
            try
            {
                // For example, "Job" with the number on, IncrementalNumber 3 and the timestamp off
                // gives "Job 3". With the number off, the branch still adds one space, so "Job"
                // becomes "Job " and gets two spaces before " - " when the timestamp is on. The
                // time uses a 12-hour hh with no AM/PM, and \: keeps the colon literal.
                PreviewProjectName = $"{ProjectName}{(AddIncrementalNumber ? $" {IncrementalNumber}" : " ")}{(AddTimeStamp ? $" - {DateTime.Now:MM.dd.yyyy - hh\\:mm}" : "")}";
            }
            catch (Exception exc)
            {
                // If building the preview fails, it shows as blank rather than a stale value.
                PreviewProjectName = string.Empty;
                EventManager.Instance.LogError(exc);
            }
        }

        #endregion
        #region Properties

        #endregion
        #region ObservableProperties

        /// <summary>
        /// Saved only outside LoadSettings. The preview is refreshed in either case, so loading
        /// also fills it in.
        /// </summary>
        partial void OnProjectNameChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_DefaultPrintJobName = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_DefaultPrintJobName, sourceGenerationContext: null);
            }
            UpdatePreviewProjectName();
        }

        /// <summary>
        /// No preview update, since this flag is not part of the preview text.
        /// </summary>
        partial void OnAutosetProjectNameToDefaultChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_AutosetProjectNameToDefault = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_AutosetProjectNameToDefault, sourceGenerationContext: null);
            }
        }

        partial void OnAddIncrementalNumberChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_AddIncrementalNumber = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_AddIncrementalNumber, sourceGenerationContext: null);
            }
            UpdatePreviewProjectName();
        }

        /// <summary>
        /// Any int is stored as given; zero and negative values are not rejected.
        /// </summary>
        partial void OnIncrementalNumberChanged(int value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_IncrementalNumber = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_IncrementalNumber, sourceGenerationContext: null);
            }
            UpdatePreviewProjectName();
        }

        partial void OnAddTimeStampChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_AddTimeStamp = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_AddTimeStamp, sourceGenerationContext: null);
            }
            UpdatePreviewProjectName();
        }
        #endregion
    }
}
