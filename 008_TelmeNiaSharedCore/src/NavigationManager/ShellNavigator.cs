namespace TelmeNia.Shared.Core.NavigationManager
{
    /// <summary>
    /// <see cref="IShellNavigator"/> over <see cref="Shell.Current"/>. Every call runs on the
    /// shell's dispatcher; with no shell, navigation answers <see langword="false"/> and dialogs
    /// their cancel value.
    /// </summary>
    public class ShellNavigator : IShellNavigator
    {
        #region Instance
        /// <summary>
        /// The app's navigator; <c>ConfigureShellNavigator</c> sets it to the registered one.
        /// </summary>
        public static IShellNavigator Instance { get; set; } = new ShellNavigator(string.Empty, []);
        #endregion

        #region Routes
        /// <summary>
        /// Route names of pages that are reached by route string.
        /// </summary>
        public static class PageRoute
        {
            public const string ProjectOverviewPage = nameof(ProjectOverviewPage);
        }
        #endregion

        #region Fields
        bool subscribed;
        Shell? hooked;
        #endregion

        #region Properties
        public string RootPage { get; set; }
        public List<string> AvailableEntryPages { get; }
        public string? PreviousRoute { get; private set; }
        static Shell? Shell => Microsoft.Maui.Controls.Shell.Current;
        #endregion

        #region Constructor
        public ShellNavigator(string initialRoute, IEnumerable<string> routes)
        {
            RootPage = initialRoute;
            AvailableEntryPages = [.. routes];
        }
        #endregion

        #region Navigation
        public Task<bool> GoToAsync(string route, Dictionary<string, object>? parameters = null, bool animate = true)
            => NavigateAsync(route, parameters, animate);

        public async Task<bool> GoBackAsync(Dictionary<string, object>? parameters = null, bool animate = true, int timeout = 0)
        {
            if (timeout > 0) await Task.Delay(timeout);
            return await NavigateAsync("..", parameters, animate);
        }

        /// <summary>
        /// Resets the stack to the top-level <paramref name="route"/>. With
        /// <paramref name="redirectRoute"/> the app first returns to <see cref="RootPage"/> and
        /// then opens <paramref name="route"/> on top of it.
        /// </summary>
        public async Task<bool> GoToRootAsync(string route, Dictionary<string, object>? parameters = null, bool redirectRoute = false, int timeout = 0)
        {
            if (timeout > 0) await Task.Delay(timeout);
            if (!redirectRoute)
                return await NavigateAsync($"//{route.TrimStart('/')}", parameters, true);
            return await NavigateAsync($"//{RootPage.TrimStart('/')}", null, false) && await NavigateAsync(route, parameters, true);
        }

        /// <summary>Navigates; the parameters are handed over once (a page's later returns don't get them again).</summary>
        async Task<bool> NavigateAsync(string route, Dictionary<string, object>? parameters, bool animate)
        {
            if (Shell is not Shell shell)
                return false;
            Hook(shell);
            try
            {
                await shell.Dispatcher.DispatchAsync(() => parameters is null
                    ? shell.GoToAsync(route, animate)
                    : shell.GoToAsync(route, animate, new ShellNavigationQueryParameters(parameters)));
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"{nameof(ShellNavigator)}: navigation to '{route}' failed: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// A top-level page is shown: nothing pushed onto it and no modal page open.
        /// </summary>
        public bool IsCurrentPathRoot()
            => Shell is not Shell shell || (shell.Navigation.NavigationStack.Count <= 1 && shell.Navigation.ModalStack.Count == 0);

        public void SubscribeNavigated()
        {
            subscribed = true;
            if (Shell is Shell shell) Hook(shell);
        }

        public void UnsubscribeNavigated()
        {
            subscribed = false;
            if (hooked is not null) hooked.Navigated -= OnNavigated;
            hooked = null;
        }

        /// <summary>
        /// Attaches to the current shell once it exists (it may not when <see cref="SubscribeNavigated"/> is called).
        /// </summary>
        void Hook(Shell shell)
        {
            if (!subscribed || ReferenceEquals(hooked, shell)) return;
            if (hooked is not null) hooked.Navigated -= OnNavigated;
            hooked = shell;
            shell.Navigated += OnNavigated;
        }

        void OnNavigated(object? sender, ShellNavigatedEventArgs e) => PreviousRoute = e.Previous?.Location?.OriginalString;
        #endregion

        #region Dialogs
        /// <summary>The page shown; each dialog takes it again when it opens (the page asked on may have closed in between, e.g. a dialog handing its pick back).</summary>
        static Page? CurrentPage => Shell?.CurrentPage ?? Shell;

        public Task<bool> DisplayAlertAsync(string title, string message, string cancel)
            => CurrentPage is Page page ? page.Dispatcher.DispatchAsync(async () => { await (CurrentPage ?? page).DisplayAlertAsync(title, message, cancel); return false; }) : Task.FromResult(false);

        public Task<bool> DisplayAlertAsync(string title, string message, string accept, string? cancel)
            => cancel is null ? DisplayAlertAsync(title, message, accept)
            : CurrentPage is Page page ? page.Dispatcher.DispatchAsync(() => (CurrentPage ?? page).DisplayAlertAsync(title, message, accept, cancel)) : Task.FromResult(false);

        public Task<string?> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string? placeholder = null, int maxLength = -1, Keyboard? keyboard = null, string? initialValue = "")
            => CurrentPage is Page page
                ? page.Dispatcher.DispatchAsync(() => (CurrentPage ?? page).DisplayPromptAsync(title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue ?? string.Empty))!
                : Task.FromResult<string?>(null);

        public Task<string?> DisplayActionSheetAsync(string title, string? cancel, string? destruction, params string[] buttons)
            => CurrentPage is Page page
                ? page.Dispatcher.DispatchAsync(() => (CurrentPage ?? page).DisplayActionSheetAsync(title, cancel, destruction, buttons))!
                : Task.FromResult(cancel);
        #endregion
    }
}
