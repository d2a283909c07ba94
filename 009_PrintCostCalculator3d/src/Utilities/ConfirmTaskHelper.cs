/*
 * Asks the user to confirm an action in an alert dialog and runs it on confirmation, optionally
 * marshalled through a dispatcher. Two overloads cover asynchronous Func<Task> work and
 * synchronous Action work with the same flow.
 */
using TelmeNia.Shared.Core.Enums;
using TelmeNia.Shared.Core.Events;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.Utilities
{
    public static class ConfirmTaskHelper
    {
        #region Methods
        /// <summary>
        /// Runs task first and only then onConfirmed, returning true; declining runs onDeclined and
        /// returns false. No exception is caught, so a throwing task skips onConfirmed and
        /// propagates to the caller.
        /// </summary>
        public static async Task<bool> ConfirmTaskAsync(
            IDispatcher? dispatcher,
            Func<Task> task, Action? onConfirmed, Action? onDeclined,
            string title, string content, string? affirmativeButton = null, string? declineButton = null,
            bool dispatchTask = false
            )
        {
            // Without a passed dispatcher, the current thread's dispatcher is used. On a thread
            // that has none, this may stay null, and the task then runs directly.
            dispatcher ??= DispatcherProvider.Current.GetForCurrentThread();
            var result = await ShellNavigator.Instance.DisplayAlertAsync(
                    title,
                    content,
                    affirmativeButton ?? Resources.Localization.Strings.OK,
                    declineButton ?? Resources.Localization.Strings.Cancel
                    );
            if (result)
            {
                // Dispatching happens only when dispatchTask is set and the caller is off the
                // dispatcher's thread. Otherwise the task runs inline on the calling thread.
                if (dispatcher?.IsDispatchRequired == true && dispatchTask)
                {
                    await dispatcher.DispatchAsync(task);
                }
                else
                {
                    await task.Invoke();
                }
                onConfirmed?.Invoke();
                return true;
            }
            else
            {
                onDeclined?.Invoke();
                return false;
            }
        }
        /// <summary>
        /// Same flow as the Func&lt;Task&gt; overload, for synchronous work. When dispatched,
        /// DispatchAsync completes once the action has run.
        /// </summary>
        public static async Task<bool> ConfirmTaskAsync(
            IDispatcher? dispatcher,
            Action task, Action? onConfirmed, Action? onDeclined,
            string title, string content, string? affirmativeButton = null, string? declineButton = null,
            bool dispatchTask = false
            )
        {
            dispatcher ??= DispatcherProvider.Current.GetForCurrentThread();
            var result = await ShellNavigator.Instance.DisplayAlertAsync(
                    title,
                    content,
                    affirmativeButton ?? Resources.Localization.Strings.OK,
                    declineButton ?? Resources.Localization.Strings.Cancel
                    );
            if (result)
            {
                if (dispatcher?.IsDispatchRequired == true && dispatchTask)
                {
                    await dispatcher.DispatchAsync(task);
                }
                else
                {
                    task();
                }
                onConfirmed?.Invoke();
                return true;
            }
            else
            {
                onDeclined?.Invoke();
                return false;
            }
        }
        #endregion
    }
}
