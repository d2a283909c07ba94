// Stands in for the MAUI platform that hosts an app on a device: it installs the UI dispatcher and the Essentials
// services, creates the app's window with handlers that carry a MauiContext, runs the window's lifecycle, and
// passes alerts, prompts, action sheets and pickers to whoever answers them (the start program or a test).
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace MauiHost;

/// <summary>A question the platform puts to the user: kind (alert, sheet, prompt, file, files, photo(s), video(s), folder, save), title,
/// message (for folder and save: the offered path, which an empty answer takes) and the choices offered (alert, sheet, prompt buttons).</summary>
public sealed record Ask(string Kind, string Title, string? Message, IReadOnlyList<string> Choices);

public static class MauiPlatform
{
    static readonly object gate = new();

    /// <summary>The folder holding the app's data, preferences and secure storage.</summary>
    public static string DataFolder { get; private set; } = string.Empty;

    /// <summary>The UI thread.</summary>
    public static HostDispatcher Dispatcher { get; } = new();

    /// <summary>The window <see cref="Start"/> created.</summary>
    public static Window? Window { get; private set; }

    /// <summary>Answers each question; without it, answers are taken from <see cref="Answers"/>, and with none there the question is dismissed (null).</summary>
    public static Func<Ask, Task<string?>>? Answer { get; set; }

    /// <summary>Answers given in advance, taken in order.</summary>
    public static ConcurrentQueue<string?> Answers { get; } = new();

    /// <summary>What the platform showed or was asked to open (toasts, browser, launcher, e-mail, share, questions and answers).</summary>
    public static List<string> Log { get; } = [];

    /// <summary>Makes a picked file (path, content type). Essentials' portable <see cref="FileResult"/> can't be opened; the
    /// CommunityToolkit.Maui stand-in, which may override its opening, sets one that opens the file.</summary>
    public static Func<string, string, FileResult> PickedFile { get; set; } = (path, type) => new FileResult(path, type);

    /// <summary>Raised for each line added to <see cref="Log"/>.</summary>
    public static event Action<string>? Logged;

    public static void Write(string line)
    {
        lock (gate) Log.Add(line);
        Logged?.Invoke(line);
    }

    /// <summary>Puts a question to the user and returns the answer (null: dismissed).</summary>
    public static async Task<string?> AskAsync(string kind, string title, string? message, params string?[] choices)
    {
        Ask ask = new(kind, title, message, [.. choices.OfType<string>()]);
        Write($"{kind}: {title}{(message is null ? "" : $" - {message}")}{(ask.Choices.Count > 0 ? $" [{string.Join(" | ", ask.Choices)}]" : "")}");
        string? answer = Answer is { } answerer ? await answerer(ask) : Answers.TryDequeue(out string? next) ? next : null;
        Write($"  answer: {answer ?? "(dismissed)"}");
        return answer;
    }

    /// <summary>Installs the dispatcher and the Essentials services over <paramref name="dataFolder"/> (made if missing), which is
    /// also the process's home and local application data folder (Linux, macOS), as an app's sandbox is on a device.
    /// <paramref name="app"/> names the app and its version (default: the program's own assembly).</summary>
    public static void Install(string dataFolder, Assembly? app = null)
    {
        DataFolder = Directory.CreateDirectory(dataFolder).FullName;
        // A device keeps an app's own folders (home, local application data) in its sandbox: here, the data folder.
        Environment.SetEnvironmentVariable("HOME", DataFolder);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(DataFolder, ".local", "share")).FullName);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(DataFolder, ".config")).FullName);
        DispatcherProvider.SetCurrent(Dispatcher);
        Set(typeof(MainThread), "SetCustomImplementation", new Func<bool>(() => !Dispatcher.IsDispatchRequired), new Action<Action>(action => Dispatcher.Dispatch(action)));
        HostPreferences preferences = new(DataFolder);
        HostAppInfo info = new(app ?? Assembly.GetEntryAssembly() ?? typeof(MauiPlatform).Assembly);
        HostOutside outside = new();
        HostPickers pickers = new();
        Set(typeof(Preferences), "SetDefault", preferences);
        Set(typeof(SecureStorage), "SetDefault", new HostSecureStorage(DataFolder));
        Set(typeof(FileSystem), "SetCurrent", new HostFileSystem(DataFolder));
        Set(typeof(AppInfo), "SetCurrent", info);
        Set(typeof(VersionTracking), "SetDefault", new HostVersionTracking(preferences, info));
        Set(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        Set(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Set(typeof(Clipboard), "SetDefault", new HostClipboard());
        Set(typeof(Browser), "SetDefault", outside);
        Set(typeof(Launcher), "SetDefault", outside);
        Set(typeof(Email), "SetDefault", outside);
        Set(typeof(Share), "SetDefault", outside);
        Set(typeof(FilePicker), "SetDefault", pickers);
        Set(typeof(MediaPicker), "SetDefault", pickers);
        HostFontNamedSizes.Register();
    }

    static void Set(Type essential, string method, params object[] implementation) =>
        essential.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, implementation);

    /// <summary>Does what a device does at launch, on the UI thread: resolves the app, sets <see cref="IPlatformApplication.Current"/>,
    /// asks the app for its window and, after the work already queued on the UI thread, gives the window and each page in it a handler,
    /// shows the shell's first page and runs Created and Resumed.</summary>
    public static Window Start(MauiApp app) => Dispatcher.InvokeAsync(async () =>
    {
        IPlatformApplication.Current = new HostApplication(app.Services);
        IApplication application = app.Services.GetRequiredService<IApplication>();
        MauiContext context = new(new HostServices(app.Services));
        Window window = (Window)application.CreateWindow(new ActivationState(context));
        Window = window;
        // On a device the window's content is attached and loaded after the work queued so far (the app's own start work) has run.
        await Task.Yield();
        window.Handler = Handler(new HostWindowHandler(), context);
        window.DescendantAdded += (_, e) => { if (e.Element is Page { Handler: null } page) page.Handler = Handler(new HostViewHandler(), context); };
        // A shell's renderer makes the page of the item it shows, also after a navigation (flyout, route).
        EventHandler<ShellNavigatedEventArgs> navigated = (_, _) => Realise(window, context);
        System.ComponentModel.PropertyChangedEventHandler changed = (_, e) => { if (e.PropertyName == nameof(Shell.CurrentItem)) Realise(window, context); };
        void Show()
        {
            if (window.Page is Shell shell)
            {
                shell.Navigated -= navigated; shell.Navigated += navigated;
                shell.PropertyChanged -= changed; shell.PropertyChanged += changed;
            }
            Realise(window, context);
        }
        window.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Window.Page)) Show(); };
        Show();
        ((IWindow)window).Created();
        ((IWindow)window).Resumed();
        return window;
    }).GetAwaiter().GetResult();

    /// <summary>The app goes to the background (the window is stopped).</summary>
    public static void Stop() => OnUi(() => { ((IWindow?)Window)?.Stopped(); return true; });

    static T OnUi<T>(Func<T> work) => Dispatcher.IsDispatchRequired ? Dispatcher.InvokeAsync(work).GetAwaiter().GetResult() : work();

    static T Handler<T>(T handler, IMauiContext context) where T : IElementHandler
    {
        handler.SetMauiContext(context);
        return handler;
    }

    /// <summary>Gives each page in the window a handler (a page without one holds back its alerts) and shows the shell's current content.</summary>
    static void Realise(Window window, IMauiContext context)
    {
        foreach (Page page in ((IVisualTreeElement)window).GetVisualTreeDescendants().OfType<Page>().Where(p => p.Handler is null))
            page.Handler = Handler(new HostViewHandler(), context);
        if (window.Page is Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content })
            content.GetOrCreateContent();
    }

    /// <summary>Set before the app is made, so its constructor already finds the services.</summary>
    sealed class HostApplication(IServiceProvider services) : IPlatformApplication
    {
        public IServiceProvider Services => services;
        public IApplication Application => services.GetRequiredService<IApplication>();
    }

    sealed class HostWindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow>())
    {
        protected override object CreatePlatformElement() => new();
    }

    sealed class HostViewHandler() : ViewHandler<IView, object>(new PropertyMapper<IView>())
    {
        protected override object CreatePlatformView() => new();
    }

    /// <summary>The app's services, plus the alert, action sheet and prompt handlers that MAUI looks up by key.</summary>
    sealed class HostServices(IServiceProvider services) : IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => services.GetService(serviceType);
        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} keyed {serviceKey}.");
        public object? GetKeyedService(Type serviceType, object? serviceKey) => serviceKey switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" => new Func<Page, AlertArguments, Task<bool>>(async (_, a) =>
                await AskAsync("alert", a.Title, a.Message, a.Accept, a.Cancel) is string answer && a.Accept is not null && string.Equals(answer, a.Accept, StringComparison.OrdinalIgnoreCase)),
            "Microsoft.Maui.Controls.DisplayActionSheet" => new Func<Page, ActionSheetArguments, Task<string?>>(async (_, a) =>
            {
                string?[] choices = [.. a.Buttons, a.Destruction, a.Cancel];
                string? answer = await AskAsync("sheet", a.Title ?? string.Empty, null, choices);
                return choices.FirstOrDefault(c => c is not null && string.Equals(c, answer, StringComparison.OrdinalIgnoreCase)) ?? a.Cancel;
            }),
            "Microsoft.Maui.Controls.DisplayPrompt" => new Func<Page, PromptArguments, Task<string?>>((_, a) => AskAsync("prompt", a.Title, a.Message, a.Accept, a.Cancel)),
            _ => (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
        };
    }
}
