/*
 * Declares the consent modal's state: four observable consent flags, a refresh flag and a derived
 * all-accepted property. The toolkit-generated setters of each consent flag also raise a change
 * notification for AcceptedFirebaseService, and IsRefreshing re-evaluates RefreshCommand's
 * CanExecute. The constructor keeps the dispatcher and loads the stored flags straight away.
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
        #region ObservableProperties

        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        [ObservableProperty]
        public partial bool IsRefreshing { get; set; }

        [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
        [ObservableProperty]
        public partial bool AcceptFirebaseTermsOfService { get; set; }

        [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
        [ObservableProperty]
        public partial bool AcceptFirebaseDataProcessing { get; set; }

        [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
        [ObservableProperty]
        public partial bool AcceptFirebaseRealtimeDatabase { get; set; }

        [NotifyPropertyChangedFor(nameof(AcceptedFirebaseService))]
        [ObservableProperty]
        public partial bool AcceptFirebaseDisclaimer { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Has no backing field and is recomputed on each read; it is true only when all four flags
        /// are true, so three accepted with the disclaimer declined gives false. The attributes on
        /// the four flags are what tell bindings to read it again.
        /// </summary>
        public bool AcceptedFirebaseService
        {
            get => AcceptFirebaseTermsOfService && AcceptFirebaseDataProcessing
                    && AcceptFirebaseRealtimeDatabase && AcceptFirebaseDisclaimer;
        }
        #endregion

        #region Constructor
        public FirebaseSettingsModalPageViewModel(
            IDispatcher dispatcher,
            IServiceProvider provider) : base(dispatcher, provider)
        {
            // Kept so that Refresh and OnAppearing can pass it to SetBusy.
            Dispatcher = dispatcher;
            LoadSettings();
        }
        #endregion
    }
}
