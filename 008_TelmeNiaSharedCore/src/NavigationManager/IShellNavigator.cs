namespace TelmeNia.Shared.Core.NavigationManager
{
    /// <summary>
    /// Navigation and dialogs over the app's <see cref="Shell"/>.
    /// </summary>
    public interface IShellNavigator
    {
        #region Properties
        /// <summary>
        /// The route the app starts on and returns to (<see cref="GoToRootAsync"/>).
        /// </summary>
        string RootPage { get; set; }
        /// <summary>
        /// The top-level routes the user may pick as <see cref="RootPage"/>.
        /// </summary>
        List<string> AvailableEntryPages { get; }
        /// <summary>
        /// The location before the last navigation (needs <see cref="SubscribeNavigated"/>).
        /// </summary>
        string? PreviousRoute { get; }
        #endregion

        #region Methods
        Task<bool> GoToAsync(string route, Dictionary<string, object>? parameters = null, bool animate = true);
        Task<bool> GoBackAsync(Dictionary<string, object>? parameters = null, bool animate = true, int timeout = 0);
        Task<bool> GoToRootAsync(string route, Dictionary<string, object>? parameters = null, bool redirectRoute = false, int timeout = 0);
        bool IsCurrentPathRoot();
        void SubscribeNavigated();
        void UnsubscribeNavigated();
        /// <summary>An alert with one (cancel) button; gives false, as a dismissed alert does.</summary>
        Task<bool> DisplayAlertAsync(string title, string message, string cancel);
        Task<bool> DisplayAlertAsync(string title, string message, string accept, string? cancel);
        Task<string?> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string? placeholder = null, int maxLength = -1, Keyboard? keyboard = null, string? initialValue = "");
        Task<string?> DisplayActionSheetAsync(string title, string? cancel, string? destruction, params string[] buttons);
        #endregion
    }
}
