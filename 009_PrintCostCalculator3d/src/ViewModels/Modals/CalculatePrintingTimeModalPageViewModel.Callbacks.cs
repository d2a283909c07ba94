/*
 * Keeps one print duration in step across three forms: a TimeSpan, a decimal hour count, and
 * separate day, hour, minute and second fields. Each change handler sets a guard flag while it
 * writes the other forms, so the handlers those writes trigger return early instead of looping.
 */
using TelmeNia.Shared.Core.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class CalculatePrintingTimeModalPageViewModel
    {
        #region Callbacks
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // Runs the load work on the thread pool without awaiting it.
            _ = Task.Run(OnLoadedAsync);
        }
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only a TimeSpan under "printingtime" is used; a missing key or another type changes
            // nothing.
            if (query.TryGetValue("printingtime", out var param) && param is TimeSpan itemParameter)
            {
                PrintingTimeSpan = itemParameter;
                CalculateTimeSpam();
                OnPropertyChanged(nameof(PrintingTimeSpan));
            }
        }
        public override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy();

                if (!IsStartUp)
                {
                    LoadSettings();
                }
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            // Queued outside the try, so the busy state and start-up flag are cleared even after a
            // failure.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }

        partial void OnPrintingTimeSpanChanged(TimeSpan value)
        {
            if (!IsCaculatingDecimal)
            {
                IsCaculatingTimeSpan = true;
                PrintingTime = value.TotalHours;
                IsCaculatingTimeSpan = false;
            }
        }
        partial void OnPrintingTimeChanged(double value)
        {
            if (!IsCaculatingTimeSpan)
            {
                IsCaculatingDecimal = true;
                // The guard flag stops the span handler from writing PrintingTime back. Example:
                // 26.5 gives 1 day, 2 hours, 30 minutes.
                PrintingTimeSpan = TimeSpan.FromHours(value);
                CalculateTimeSpam();
                IsCaculatingDecimal = false;
            }
        }

        partial void OnDaysChanged(int value)
        {
            if (!IsRecalculatingTime)
            {
                // Fields are not normalized: Hours 1 and Minutes 90 give a span of 2:30:00 and
                // PrintingTime 2.5, while Minutes still shows 90.
                PrintingTimeSpan = CalculateTime();
            }
        }
        partial void OnHoursChanged(int value)
        {
            if (!IsRecalculatingTime)
            {
                PrintingTimeSpan = CalculateTime();
            }
        }
        partial void OnMinutesChanged(int value)
        {
            if (!IsRecalculatingTime)
            {
                PrintingTimeSpan = CalculateTime();
            }
        }
        partial void OnSecondsChanged(int value)
        {
            if (!IsRecalculatingTime)
            {
                PrintingTimeSpan = CalculateTime();
            }
        }
        #endregion
    }
}
