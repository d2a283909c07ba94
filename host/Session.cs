// Typed lines that do what a user's taps and typing would, through the controls on the page: open a flyout entry,
// tap, type, toggle, pick, choose a list row's swipe or menu item, answer the platform's questions, go back, quit.
// After each line the page is shown again once it has settled; a page the app opens by itself (LoadingPage ->
// CalculatorPage) is shown as it comes.
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using MauiHost;
using Switch = Microsoft.Maui.Controls.Switch;

namespace PrintCostCalculator3d.Host;

/// <summary>
/// Drives a running app from typed lines: Run handles one line at a time while holding the busy
/// permit, runs the control work on the UI dispatcher, waits for the page to settle, and prints the
/// page only when its text changed. Watch prints pages that appear between lines. A platform
/// question is held in a TaskCompletionSource until the next line answers it.
/// </summary>
public sealed class Session : IDisposable
{
    /// <summary>
    /// Printed by the help verb; the verbs listed here are the cases of the switch in Run, and a
    /// bare line falls to the last case there.
    /// </summary>
    public const string Help = """
        Commands (a name may be the start or a part of what is shown; case does not matter):
          show                    show the page again          menu          list the flyout entries
          open <title|route>      open a flyout entry          back          go back
          tap <text>              tap a button, toolbar item, list item or tappable text ("<text> #2": the second)
          type <field> = <text>   type into a field named by its label, placeholder or hint
          toggle <name>           flip a switch or check box
          pick <picker> = <item>  choose an item of a picker or drop-down
          choose <row> = <item>   choose a swipe or context-menu item of a list row (shown after the row)
          wait [<text>]           wait until the page shows the text (or is quiet)
          quit                    close the app (Stopped) and end
          <text>                  open the flyout entry of that title, else tap it
        While a question (alert, action sheet, prompt, file) is open, the next line is the answer;
        a line "-" dismisses it.
        """;

    readonly TextWriter output;
    readonly bool echo;
    /// <summary>
    /// There is a single permit. Run holds it for a whole line, while Watch only tries it without
    /// waiting, so the background check never prints in the middle of a line's output.
    /// </summary>
    readonly SemaphoreSlim busy = new(1, 1);
    /// <summary>
    /// Cancelled by Quit and Dispose, which ends the Watch loop.
    /// </summary>
    readonly CancellationTokenSource stop = new();
    /// <summary>
    /// The open platform question, or null. Settle and Wait stop early while it is set, and Run
    /// takes the next line as its answer instead of a command.
    /// </summary>
    TaskCompletionSource<string?>? question;
    /// <summary>
    /// The shell events set this flag on the UI thread while Settle reads it from another thread,
    /// hence volatile.
    /// </summary>
    volatile bool navigating;
    /// <summary>
    /// Show compares a new page text with this to skip printing repeats.
    /// </summary>
    string? printed;
    /// <summary>
    /// Watch compares the visible page instance with this to notice a page the app opened by
    /// itself.
    /// </summary>
    Page? printedPage;

    /// <summary>Seconds to wait for <c>wait &lt;text&gt;</c>.</summary>
    public double WaitSeconds { get; set; } = 30;

    public Session(TextWriter output, bool echo = false)
    {
        this.output = output;
        this.echo = echo;
        // Removed again in Dispose.
        MauiPlatform.Logged += OnLogged;
        // The platform asks by calling Answer. Each question gets a fresh task that completes when
        // Run receives the next line, with null for "-" or when Dispose runs.
        MauiPlatform.Answer = ask =>
        {
            // RunContinuationsAsynchronously keeps the code awaiting the answer from running
            // inline inside Run's TrySetResult while Run still holds the busy permit.
            TaskCompletionSource<string?> asked = new(TaskCreationOptions.RunContinuationsAsynchronously);
            // Only the latest question is kept; a second one asked while another is open replaces
            // it.
            question = asked;
            return asked.Task;
        };
    }

    void OnLogged(string line) => Print($"! {line}");

    void Print(string text)
    {
        // Print is reached from Run, Watch and the log event, so writes are locked on the writer;
        // TrimEnd drops trailing blank space and newlines.
        lock (output) { output.WriteLine(text.TrimEnd()); output.Flush(); }
    }

    /// <summary>
    /// Runs work on the UI dispatcher and hands back its result; all control actions go through
    /// this.
    /// </summary>
    static Task<T> Ui<T>(Func<T> work) => MauiPlatform.Dispatcher.InvokeAsync(work);

    /// <summary>Starts the app as a device does, shows its first page and then keeps showing pages the app opens.</summary>
    public async Task<bool> Start(MauiApp app)
    {
        // A start failure is printed and reported as false, so the caller can end without running
        // lines.
        try { MauiPlatform.Start(app); }
        catch (Exception exc) { Print($"The app did not start: {exc}"); return false; }
        // Navigation is only tracked when the window's root page is a Shell; otherwise navigating
        // stays false.
        if (MauiPlatform.Window?.Page is Shell shell)
        {
            shell.Navigating += (_, _) => navigating = true;
            shell.Navigated += (_, _) => navigating = false;
        }
        // The first page is shown at once: a quick load may leave LoadingPage before the page settles.
        await Show();
        // The second Show prints only if settling changed the text, so a slow load prints
        // LoadingPage and then the next page.
        await Settle();
        await Show();
        // Discarded on purpose; it runs until stop is cancelled.
        _ = Watch();
        return true;
    }

    /// <summary>The current page as text.</summary>
    public async Task<string> Screen() => (await Read()).text;

    /// <summary>
    /// Failures while reading become page text, so a page in a broken state is printed instead of
    /// ending the session.
    /// </summary>
    static Task<(Page? page, string text)> Read() => Ui(() =>
    {
        try { return Host.Screen.Visible(MauiPlatform.Window) is Page page ? (page, Host.Screen.Text(page, Host.Screen.Read(page))) : (null, "(no page)"); }
        catch (Exception exc) { return (null, $"(the page could not be read: {exc.GetType().Name}: {exc.Message})"); }
    });

    /// <summary>Prints the page when it changed since it was last printed (or <paramref name="always"/>).</summary>
    async Task<bool> Show(bool always = false)
    {
        (Page? page, string text) = await Read();
        if (!always && text == printed) return false;
        printed = text;
        printedPage = page;
        Print(text);
        return true;
    }

    /// <summary>Shows a page the app opened by itself while no line runs.</summary>
    async Task Watch()
    {
        while (!stop.IsCancellationRequested)
        {
            try
            {
                await Task.Delay(250, stop.Token);
                if (!await busy.WaitAsync(0)) continue;
                try
                {
                    // Only a different page instance triggers a print here. Text changes on the
                    // same page are left to the print at the end of Run.
                    if (await Ui(() => Host.Screen.Visible(MauiPlatform.Window)) != printedPage) { await Settle(); await Show(); }
                }
                finally { busy.Release(); }
            }
            catch (OperationCanceledException) { }
            catch (Exception exc) { Print($"? {exc.Message}"); }
        }
    }

    /// <summary>Waits until no shell navigation runs and the page has not changed for <paramref name="quietMs"/> (or a question is open).</summary>
    async Task Settle(int quietMs = 300, int maxMs = 10000)
    {
        // last starts as null, so the first poll always restarts the quiet clock.
        string? last = null;
        Stopwatch all = Stopwatch.StartNew(), quiet = Stopwatch.StartNew();
        // A question stops settling at once, because the page will not change until it is
        // answered.
        while (all.ElapsedMilliseconds < maxMs && question is null)
        {
            await Task.Delay(50);
            string now = await Screen();
            // Polls every 50 ms. Any text change or running navigation restarts the quiet clock;
            // with quietMs 300, a page that last changes at 120 ms ends the loop at about 420 ms,
            // and maxMs caps the whole wait.
            if (now != last || navigating) { last = now; quiet.Restart(); }
            else if (quiet.ElapsedMilliseconds >= quietMs) break;
        }
    }

    /// <summary>Runs the lines of <paramref name="input"/> until quit or its end (which quits).</summary>
    public async Task RunAll(TextReader input)
    {
        // ReadLine runs on a pool thread so a blocking console read does not hold the caller; null
        // at the end of input ends the loop.
        while (await Task.Run(input.ReadLine) is { } line)
            if (!await Run(line)) return;
        // Reaching the end of input quits just as a typed quit does.
        await Run("quit");
    }

    /// <summary>Does what one typed line says; false after quit.</summary>
    public async Task<bool> Run(string line)
    {
        line = line.Trim();
        // Blank lines and '#' comment lines return before the permit is taken and print nothing.
        if (line.Length == 0 || line.StartsWith('#')) return true;
        if (echo) Print($"> {line}");
        await busy.WaitAsync();
        string verb = "";
        string? error = null;
        try
        {
            // While a question is open, the whole line is the answer and is never parsed as a
            // command.
            if (question is { } open)
            {
                question = null;
                // The optional "answer " prefix is seven characters, so "answer OK" gives "OK".
                string answer = line.StartsWith("answer ", StringComparison.OrdinalIgnoreCase) ? line[7..].Trim() : line;
                // "-" completes the question with null, which the platform side receives as a
                // dismissal.
                open.TrySetResult(answer == "-" ? null : answer);
            }
            else
            {
                // For "tap Save #2" the verb is "tap" and rest is "Save #2"; a lone "menu" leaves
                // rest empty.
                verb = line.Split(' ', 2)[0].ToLowerInvariant();
                string rest = line.Length > verb.Length ? line[verb.Length..].Trim() : "";
                try
                {
                    // Every case yields an error message or null. For type, pick and choose, Split
                    // returns a usage message when '=' is missing, and the ?? runs the action only
                    // when Split returned null.
                    error = verb switch
                    {
                        "quit" or "exit" => await Quit(),
                        "help" => Say(Help),
                        "show" => await Always(),
                        "menu" => await Ui(Menu),
                        "open" => await Ui(() => Open(rest)),
                        "tap" => await Ui(() => Tap(rest)),
                        "type" => Split(rest, out string field, out string text) ?? await Ui(() => Type(field, text)),
                        "toggle" => await Ui(() => Toggle(rest)),
                        "pick" => Split(rest, out string picker, out string choice) ?? await Ui(() => Pick(picker, choice)),
                        "choose" => Split(rest, out string row, out string action) ?? await Ui(() => Choose(row, action)),
                        "back" => await MauiPlatform.Dispatcher.InvokeAsync(Back),
                        "wait" => await Wait(rest),
                        "answer" => "no question is open",
                        _ => await Ui(() => Open(line, quiet: true) is var opened && opened == NoEntry ? Tap(line) : opened),
                    };
                }
                catch (Exception exc) { error = $"{exc.GetType().Name}: {exc.Message}"; }
                // Quit returns before settling and printing; the finally block still releases the
                // permit.
                if (verb is "quit" or "exit") return false;
                if (error is not null) Print($"? {error}");
            }
            await Settle();
            // "(no change on the page)" is printed only for an action verb that reported no error
            // and opened no question.
            if (!await Show() && question is null && error is null && verb is not ("show" or "menu" or "help" or "wait")) Print("(no change on the page)");
            return true;
        }
        finally { busy.Release(); }
    }

    string? Say(string text) { Print(text); return null; }

    async Task<string?> Always() { await Show(always: true); return null; }

    /// <summary>
    /// Splits at the first '=', so "Name = a=b" gives name "Name" and text "a=b"; without '=' the
    /// whole rest becomes the name and a usage message is returned.
    /// </summary>
    static string? Split(string rest, out string name, out string text)
    {
        int at = rest.IndexOf('=');
        name = at < 0 ? rest : rest[..at].Trim();
        text = at < 0 ? "" : rest[(at + 1)..].Trim();
        return at < 0 ? "use: <name> = <text>" : null;
    }

    /// <summary>
    /// The app is stopped and allowed to settle before stop is cancelled, so Watch cannot print a
    /// page while the app shuts down.
    /// </summary>
    async Task<string?> Quit()
    {
        MauiPlatform.Stop();
        await Settle();
        Print("(the app was stopped)");
        stop.Cancel();
        return null;
    }

    async Task<string?> Wait(string text)
    {
        // With no text this waits for a whole second without change, for up to a minute.
        if (text.Length == 0) { await Settle(1000, 60000); return null; }
        Stopwatch time = Stopwatch.StartNew();
        // Polls every 100 ms for up to WaitSeconds. A question that opens ends the wait without an
        // error, since the next line must answer it.
        while (time.Elapsed.TotalSeconds < WaitSeconds && question is null)
        {
            if ((await Screen()).Contains(text, StringComparison.CurrentCultureIgnoreCase)) { await Show(); return null; }
            await Task.Delay(100);
        }
        return question is null ? $"\"{text}\" did not show within {WaitSeconds} s" : null;
    }

    #region Actions (on the UI thread)
    /// <summary>
    /// The exception for a missing page is caught in Run and printed as the line's error.
    /// </summary>
    static (Page page, List<Shown> shown) Current()
    {
        Page page = Host.Screen.Visible(MauiPlatform.Window) ?? throw new InvalidOperationException("no page is shown");
        return (page, Host.Screen.Read(page));
    }

    /// <summary>The flyout's entries as the flyout shows them (visible items and menu items).</summary>
    static List<Element> Entries(Shell shell) => [.. ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(g => g)];

    /// <summary>
    /// Shell items show their Title and menu items their Text; both pass through Host.Screen.Clean
    /// before matching or printing.
    /// </summary>
    static string EntryTitle(Element e) => Host.Screen.Clean(e is BaseShellItem item ? item.Title : (e as MenuItem)?.Text);

    /// <summary>
    /// Yields the item's own route first, then the routes of its visual children, depth first.
    /// </summary>
    static IEnumerable<string> Routes(Element e) =>
        e is BaseShellItem item ? [item.Route, .. ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().SelectMany(Routes)] : [];

    /// <summary>What the flyout's header and footer show.</summary>
    static List<Shown> Flyout(Shell shell) =>
        [.. new[] { ((IShellController)shell).FlyoutHeader, ((IShellController)shell).FlyoutFooter }.OfType<View>().SelectMany(Host.Screen.Read)];

    /// <summary>
    /// Prints the flyout's header and footer text, then one line per entry: "*" marks the current
    /// item, "-" the others, followed by the first route that is not empty and does not start with
    /// IMPL_ or D_FAULT_.
    /// </summary>
    string? Menu()
    {
        if (MauiPlatform.Window?.Page is not Shell shell) return "there is no flyout";
        if (Host.Screen.Text(null, Flyout(shell)) is { Length: > 0 } extras) Print(extras);
        foreach (Element e in Entries(shell))
        {
            string route = Routes(e).FirstOrDefault(r => !string.IsNullOrEmpty(r) && !r.StartsWith("IMPL_") && !r.StartsWith("D_FAULT_")) ?? "";
            // An entry counts as current when it is the shell's current item or that item's own
            // current item.
            bool current = e == shell.CurrentItem || e == shell.CurrentItem?.CurrentItem;
            Print($"{(current ? "*" : "-")} {EntryTitle(e)}{(route.Length > 0 ? $" ({route})" : "")}{(e is VisualElement { IsEnabled: false } or BaseShellItem { IsEnabled: false } ? " (disabled)" : "")}");
        }
        return null;
    }

    /// <summary>
    /// A string holding only a NUL character, which no message here contains, so the bare-line case
    /// in Run can tell "no such entry" from a real error.
    /// </summary>
    const string NoEntry = "\0";

    /// <summary>
    /// Titles are matched first through Match; only when none matches is an exact route compared,
    /// ignoring case.
    /// </summary>
    static string? Open(string name, bool quiet = false)
    {
        // quiet only changes the not-found results into NoEntry; a disabled entry still reports
        // its own message, so a bare line naming one is not retried as a tap.
        if (MauiPlatform.Window?.Page is not Shell shell) return quiet ? NoEntry : "there is no flyout";
        // A page shown over the shell (modal) covers its flyout.
        if (shell.Navigation.ModalStack.Count > 0) return quiet ? NoEntry : "a page is open over the flyout (back closes it)";
        List<Element> entries = Entries(shell);
        int at = Match([.. entries.Select(EntryTitle)], name);
        if (at < 0) at = entries.FindIndex(e => Routes(e).Any(r => string.Equals(r, name, StringComparison.OrdinalIgnoreCase)));
        if (at < 0) return quiet ? NoEntry : $"no flyout entry \"{name}\"";
        Element entry = entries[at];
        if (entry is BaseShellItem { IsEnabled: false } or MenuItem { IsEnabled: false }) return $"{EntryTitle(entry)} is disabled";
        if (((IFlyoutView)shell).FlyoutBehavior == FlyoutBehavior.Disabled) return "the flyout is closed on this page";
        ((IShellController)shell).OnFlyoutItemSelected(entry);
        return null;
    }

    /// <summary>Index of the best match of <paramref name="name"/>: equal, else starting with it, else holding it.</summary>
    static int Match(IList<string> texts, string name) => Matches(texts, name).DefaultIfEmpty(-1).First();

    /// <summary>Indexes of the best matches of <paramref name="name"/>, in order.</summary>
    static List<int> Matches(IList<string> texts, string name)
    {
        // The three tests are tried in order, and the first one with any hit wins. For ["Save",
        // "Save as", "Autosave"], "save" gives [0], "sav" gives [0, 1] and "ave" gives [0, 1, 2].
        foreach (Func<string, bool> test in new Func<string, bool>[] { t => t.Equals(name, StringComparison.CurrentCultureIgnoreCase),
            t => t.StartsWith(name, StringComparison.CurrentCultureIgnoreCase), t => t.Contains(name, StringComparison.CurrentCultureIgnoreCase) })
            if (Enumerable.Range(0, texts.Count).Where(i => test(texts[i])).ToList() is { Count: > 0 } found) return found;
        return [];
    }

    /// <summary>The thing called <paramref name="name"/>; "name #2" is the second of that name on the page.</summary>
    static Shown? Find(List<Shown> shown, string name, params Kind[] kinds)
    {
        // "Delete #2" becomes name "Delete" and nth 2. A suffix that is not a number leaves the
        // whole text as the name.
        int hash = name.LastIndexOf(" #", StringComparison.Ordinal), nth = 1;
        if (hash > 0 && int.TryParse(name[(hash + 2)..], out int n)) (name, nth) = (name[..hash].Trim(), n);
        List<Shown> candidates = [.. shown.Where(s => kinds.Contains(s.Kind))];
        // Each candidate is matched by all its names plus its shown text. Distinct then collapses
        // a control hit by several of them, so #2 counts controls and not names.
        List<(Shown shown, string name)> names = [.. candidates.SelectMany(s => s.Names.Append(s.Text).Select(n => (s, n)))];
        List<Shown> found = [.. Matches([.. names.Select(n => n.name)], name).Select(i => names[i].shown).Distinct()];
        // An nth beyond the number of matches gives null, which callers report as not found.
        return nth >= 1 && nth <= found.Count ? found[nth - 1] : null;
    }

    static string? Tap(string name)
    {
        (_, List<Shown> shown) = Current();
        // Buttons, toolbar items and list items take precedence; labels are searched only when
        // none of them matches.
        Shown? s = Find(shown, name, Kind.Button, Kind.Toolbar, Kind.Item) ?? Find(shown, name, Kind.Label);
        // Nothing on the page: the flyout's header or footer, when the flyout can be opened.
        if (s is null && MauiPlatform.Window?.Page is Shell { Navigation.ModalStack.Count: 0 } shell && ((IFlyoutView)shell).FlyoutBehavior != FlyoutBehavior.Disabled)
            s = Find(shown = Flyout(shell), name, Kind.Button, Kind.Item) ?? Find(shown, name, Kind.Label);
        if (s is null) return $"nothing called \"{name}\" to tap";
        if (s.Covered) return $"{s.Name} is covered";
        if (!s.Enabled) return $"{s.Name} is disabled";
        switch (s.Element)
        {
            case ToolbarItem item: ((IMenuItemController)item).Activate(); return null;
            // A button receives the press, release and click sequence a real tap produces.
            case IButton button: button.Pressed(); button.Released(); button.Clicked(); return null;
        }
        if (s.Kind == Kind.Item) return TapItem(s);
        // Walks from the element up through its ancestors and fires the first tap gesture or tap
        // command found.
        return new[] { s.Element }.Concat(Host.Screen.Ancestors(s.Element)).Any(FireTap) ? null : $"{s.Name} can't be tapped";
    }

    /// <summary>A tap on a list item: its first tap gesture fires (not a swipe or menu item), and the list selects it as its selection mode says.</summary>
    static string? TapItem(Shown s)
    {
        // Any stops at the first descendant that fires. Descendants skips buttons, so tapping a
        // row never triggers a button inside it.
        bool done = Descendants(s.Element).Any(FireTap);
        switch (s.List)
        {
            // Single selection replaces the selected item, and multiple selection toggles the item
            // in or out of SelectedItems.
            case SelectableItemsView { SelectionMode: SelectionMode.Single } list: list.SelectedItem = s.Item; return null;
            case SelectableItemsView { SelectionMode: SelectionMode.Multiple } list:
                if (!list.SelectedItems.Remove(s.Item!)) list.SelectedItems.Add(s.Item!);
                return null;
#pragma warning disable CS0618 // ListView is deprecated but still a control a page may hold
            // ListView gets the row index together with its templated cell.
            case ListView list: list.NotifyRowTapped(s.Row, ((ITemplatedItemsView<Cell>)list).TemplatedItems[s.Row]); return null;
#pragma warning restore CS0618
        }
        // Having selected the item counts as success even when no gesture fired.
        return done ? null : $"{s.Name}: nothing happens on a tap";
    }

    static IEnumerable<Element> Descendants(Element e) =>
        e is Button or ImageButton ? [] : new[] { e }.Concat(((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().SelectMany(Descendants));

    /// <summary>
    /// Looked up once by reflection. When the non-public method is not found, FireTap falls back to
    /// the gesture's command.
    /// </summary>
    static readonly MethodInfo? sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>Fires the element's tap gesture (or its tap command), as a platform does on a tap.</summary>
    static bool FireTap(Element e)
    {
        switch (Host.Screen.TapOf(e))
        {
            case TapGestureRecognizer tap:
                // Invoked with the element as the sender, the way a platform tap reports it.
                if (sendTapped is not null) sendTapped.Invoke(tap, [e, null]);
                else if (tap.Command?.CanExecute(tap.CommandParameter) == true) tap.Command.Execute(tap.CommandParameter);
                return true;
            case ICommand command:
                // The command is called with the element's CommandParameter and only when
                // CanExecute allows it; finding it still counts as a tap either way.
                object? parameter = Host.Screen.Get(e, "CommandParameter");
                if (command.CanExecute(parameter)) command.Execute(parameter);
                return true;
            default: return false;
        }
    }

    static string? Type(string name, string text)
    {
        (_, List<Shown> shown) = Current();
        // Pickers are included so that date and time pickers can be typed into.
        Shown? s = Find(shown, name, Kind.Field, Kind.Picker);
        if (s is null) return $"no field \"{name}\"";
        if (s.Covered) return $"{s.Name} is covered";
        if (!s.Enabled) return $"{s.Name} is disabled or read-only";
        switch (s.Element)
        {
            case InputView input:
                IView focus = input;
                // Focus is set before the text and cleared after the completion call, the way a
                // user enters a field, types and leaves it.
                focus.IsFocused = true;
                // Text longer than MaxLength is cut: MaxLength 5 and "abcdefg" give "abcde"; a
                // negative MaxLength leaves the text whole.
                input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text[..input.MaxLength] : text;
                switch (input)
                {
                    case IEntry entry: entry.Completed(); break;
                    case IEditor editor: editor.Completed(); break;
                    case ISearchBar search: search.SearchButtonPressed(); break;
                }
                focus.IsFocused = false;
                return null;
            case DatePicker date:
                if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, out DateTime day)) return $"\"{text}\" is not a date";
                date.Date = day.Date;
                return null;
            case TimePicker time:
                if (!TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out TimeSpan at)) return $"\"{text}\" is not a time";
                time.Time = at;
                return null;
            default:
                // Other fields get a number parsed in the current culture and written to their
                // Value property.
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double number)) return $"\"{text}\" is not a number";
                Host.Screen.Property(s.Element, "Value")!.SetValue(s.Element, number);
                return null;
        }
    }

    static string? Toggle(string name)
    {
        (_, List<Shown> shown) = Current();
        Shown? s = Find(shown, name, Kind.Toggle);
        if (s is null) return $"no switch or check box \"{name}\"";
        if (s.Covered) return $"{s.Name} is covered";
        if (!s.Enabled) return $"{s.Name} is disabled";
        switch (s.Element)
        {
            case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
            case CheckBox box: box.IsChecked = !box.IsChecked; break;
            // A radio button can only be checked here, never unchecked, as with a tap.
            case RadioButton radio: radio.IsChecked = true; break;
            default:
                // Firing the control's tap is tried first, and only then is IsChecked flipped
                // directly.
                if (!FireTap(s.Element)) Host.Screen.Property(s.Element, "IsChecked")!.SetValue(s.Element, Host.Screen.Get(s.Element, "IsChecked") is not true);
                break;
        }
        return null;
    }

    static string? Pick(string name, string choice)
    {
        (_, List<Shown> shown) = Current();
        Shown? s = Find(shown, name, Kind.Picker);
        if (s is null) return $"no picker \"{name}\"";
        if (s.Covered) return $"{s.Name} is covered";
        if (!s.Enabled) return $"{s.Name} is disabled";
        // The matched index is used both as Picker.SelectedIndex and as the position in
        // ItemsSource, so Choices must list the items in ItemsSource order.
        int at = Match([.. s.Choices], choice);
        if (at < 0) return $"{s.Name} has no \"{choice}\"";
        if (s.Element is Picker picker) picker.SelectedIndex = at;
        else Host.Screen.Property(s.Element, "SelectedItem")!.SetValue(s.Element, (Host.Screen.Get(s.Element, "ItemsSource") as System.Collections.IEnumerable)!.Cast<object?>().ElementAt(at));
        return null;
    }

    /// <summary>A list row's swipe or context-menu item, invoked as a swipe (or long press) and a tap on the item does.</summary>
    static string? Choose(string name, string action)
    {
        (_, List<Shown> shown) = Current();
        Shown? s = Find(shown, name, Kind.Item);
        if (s is null) return $"no list item \"{name}\"";
        if (s.Covered) return $"{s.Name} is covered";
        // Swipe and context-menu items are matched by their cleaned text, in the order
        // Shown.Actions holds them.
        int at = Match([.. s.Actions.Select(a => Host.Screen.Clean(a.Text))], action);
        if (at < 0) return $"{s.Name} has no swipe or context-menu item \"{action}\"";
        MenuItem item = s.Actions[at];
        if (!item.IsEnabled) return $"{Host.Screen.Clean(item.Text)} is disabled";
        // Swipe items are invoked as a swipe would invoke them; other menu items are activated as
        // a tap on the menu does.
        if (item is Microsoft.Maui.ISwipeItem swipe) swipe.OnInvoked();
        else ((IMenuItemController)item).Activate();
        return null;
    }

    /// <summary>The back button: closes the top modal page, else the page's back button behaviour or the shell's back navigation.</summary>
    static async Task<string?> Back()
    {
        // The order is: the top modal page, then the visible page's back button behaviour, then
        // the root page's own back handling.
        if (MauiPlatform.Window?.Page is not Page root) return "no page is shown";
        if (root.Navigation.ModalStack.LastOrDefault() is Page modal)
        {
            // A modal page that does not handle the back press itself is popped.
            if (!modal.SendBackButtonPressed()) await root.Navigation.PopModalAsync();
            return null;
        }
        if (Host.Screen.Visible(MauiPlatform.Window) is Page page && Shell.GetBackButtonBehavior(page) is { } behavior)
        {
            // A hidden or disabled back button is reported as missing rather than pressed.
            if (!behavior.IsEnabled || !behavior.IsVisible) return "there is no back button here";
            if (behavior.Command is { } command)
            {
                if (command.CanExecute(behavior.CommandParameter)) command.Execute(behavior.CommandParameter);
                return null;
            }
        }
        // false from SendBackButtonPressed means nothing handled the back press.
        return root.SendBackButtonPressed() ? null : "there is nothing to go back to";
    }
    #endregion

    public void Dispose()
    {
        stop.Cancel();
        MauiPlatform.Logged -= OnLogged;
        MauiPlatform.Answer = null;
        // An open question is completed with null so the platform side waiting for it does not
        // wait forever.
        question?.TrySetResult(null);
    }
}
