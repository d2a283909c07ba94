/*
 * Opens a web address in the system browser, optionally after the user confirms it in a dialog,
 * and logs each opened address. The string overload forwards to the Uri overload, which reports
 * success as a boolean.
 */
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.Utilities
{
    public static class ConfirmExternalUriHelper
    {
        /// <summary>
        /// Returns true only when the browser was launched. A null uri, a declined dialog, or any
        /// exception logged in the catch yields false.
        /// </summary>
        public static async Task<bool> OpenExternalUriAsync(Uri uri, bool confirm = true)
        {
            try
            {
                if (uri is not null)
                {
                    bool go = true;
                    if (confirm)
                    {
                        go = await ShellNavigator.Instance.DisplayAlertAsync(
                            Resources.Localization.Strings.DialogOpenExternalUriHeadline,
                            string.Format(Resources.Localization.Strings.DialogOpenExternalUriFormatedContent, uri.ToString()),
                            Resources.Localization.Strings.OK,
                            Resources.Localization.Strings.Cancel
                            );
                    }
                    if (go)
                    {
                        await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                        _ = EventManager.Instance.LogEvent(new AppEvent() { Message = $"External uri opened: '{uri.OriginalString}'" });
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return false;
        }
        public static async Task<bool> OpenExternalUriAsync(string uri, bool confirm = true)
        {
            // Null or empty strings return false. However, new Uri runs outside the other
            // overload's try block, so a relative or malformed string throws UriFormatException to
            // the caller.
            if (string.IsNullOrEmpty(uri))
                return false;
            return await OpenExternalUriAsync(new Uri(uri), confirm);
        }
    }
}
