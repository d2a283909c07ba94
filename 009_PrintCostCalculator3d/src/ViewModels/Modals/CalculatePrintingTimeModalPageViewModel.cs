/*
 * View model for a modal that edits a print duration and returns it as decimal hours to the page
 * that opened it. Observable properties hold the duration as a TimeSpan, as hours and as separate
 * components, plus flags that the change handlers use to stop feedback loops. CalculateTime builds
 * a span from the components, and CalculateTimeSpam splits a span back into them. Save is enabled
 * only for a positive duration.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class CalculatePrintingTimeModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Observables
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial TimeSpan PrintingTimeSpan { get; set; } = new TimeSpan(0);

        [ObservableProperty]
        public partial bool HasChanges { get; set; } = false;

        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;

        [ObservableProperty]
        public partial bool AskOnLeaving { get; set; } = true;

        [ObservableProperty]
        public partial bool IsCaculatingTimeSpan { get; set; } = false;

        [ObservableProperty]
        public partial bool IsCaculatingDecimal { get; set; } = false;

        [ObservableProperty]
        public partial double PrintingTime { get; set; } = 0;

        [ObservableProperty]
        public partial bool ShowSecondsInputField { get; set; } = false;

        [ObservableProperty]
        public partial bool IsRecalculatingTime { get; set; } = false;
        [ObservableProperty]
        public partial int Days { get; set; } = 0;
        [ObservableProperty]
        public partial int Hours { get; set; } = 0;
        [ObservableProperty]
        public partial int Minutes { get; set; } = 0;
        [ObservableProperty]
        public partial int Seconds { get; set; } = 0;
        #endregion
        #region Costructor
        public CalculatePrintingTimeModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion
        #region Commands
        [RelayCommand]
        Task GoBack()
        {
            return Back();
        }
        /// <summary>
        /// Re-evaluated on every PrintingTimeSpan change, so a zero duration keeps Save disabled.
        /// </summary>
        bool SaveCommand_CanExcecute() => PrintingTimeSpan.TotalHours > 0;
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        Task<bool> Save()
        {
            // Sends the double hour value, not a TimeSpan, under the same key that
            // ApplyQueryAttributes reads as a TimeSpan.
            Dictionary<string, object> parameter = new()
            {
                { "printingtime", PrintingTime }
            };
            return ShellNavigator.Instance.GoBackAsync(parameter);
        }
        #endregion
        #region Methods
        void LoadItem()
        {
        }
        TimeSpan CalculateTime()
        {
            try
            {
                // The constructor carries overflow into the next unit, so 25 hours becomes 1 day
                // and 1 hour. A total outside the TimeSpan range throws, is logged, and gives a
                // zero span.
                return new(
                    days: Days,
                    hours: Hours,
                    minutes: Minutes,
                    seconds: Seconds);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
                return new(0);
            }
        }
        void CalculateTimeSpam()
        {
            try
            {
                // Set so the component handlers do not rebuild PrintingTimeSpan from partly
                // updated fields.
                IsRecalculatingTime = true;
                Days = PrintingTimeSpan.Days;
                Hours = PrintingTimeSpan.Hours;
                Minutes = PrintingTimeSpan.Minutes;
                // Fractions of a second are dropped: 0.0001 hours is 0.36 seconds, so Seconds
                // becomes 0.
                Seconds = PrintingTimeSpan.Seconds;
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Reset outside the try, so a failure does not leave the component handlers blocked.
            IsRecalculatingTime = false;
        }
        #endregion
    }
}
