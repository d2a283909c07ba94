/*
 * Exercises the shared core library on a test MAUI platform: settings in storage and secure
 * storage, shell navigation, UI-thread dispatch with busy counting, licence and update checks with
 * no server, and the event manager. Each test first calls MauiPlatform.Install with a new temp
 * folder, so it starts from empty storage, while reinstalling on the same folder keeps what was
 * stored. Settings and platform state are static, which is why parallel test runs are turned off
 * for the assembly.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using MauiHost;
using PrintCostCalculator3d.Models.EventLogger;
using TelmeNia.Maui;
using TelmeNia.Maui.Attributes;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.Hosting;
using TelmeNia.Shared.Core.Licensing;
using TelmeNia.Shared.Core.Licensing.Hosting;
using TelmeNia.Shared.Core.Licensing.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Core.Tests;

/// <summary>
/// Each static property is a setting bound by its attribute to a storage key and a default; Secure
/// ones go to secure storage, and Encrypt ones are stored encrypted with a pass phrase.
/// </summary>
public class TestSettings : MauiSettings<TestSettings>
{
    [MauiSetting(Name = "T_Flag", DefaultValue = true)] public static bool Flag { get; set; }
    [MauiSetting(Name = "T_Count", DefaultValue = 3)] public static int Count { get; set; }
    [MauiSetting(Name = "T_Rate", DefaultValue = 1)] public static double Rate { get; set; }
    [MauiSetting(Name = "T_Version", DefaultValue = "1.0.0")] public static Version? SettingsVersion { get; set; }
    [MauiSetting(Name = "T_Changed")] public static DateTime Changed { get; set; }
    [MauiSetting(Name = "T_Phrase", DefaultValue = "", Secure = true)] public static string Phrase { get; set; } = "";
    [MauiSetting(Name = "T_Company", DefaultValue = "", Secure = true, Encrypt = true)] public static string Company { get; set; } = "";
}

public class CoreTests
{
    /// <summary>
    /// A fresh folder per call gives each test empty storage.
    /// </summary>
    static string NewFolder() => Path.Combine(Path.GetTempPath(), "core-tests", Guid.NewGuid().ToString("N"));

    [Fact]
    public void SettingsSurviveASaveAndAReloadAndMissingOnesTakeTheirDefaults()
    {
        string folder = NewFolder();
        MauiPlatform.Install(folder);
        TestSettings.LoadSettings();
        Assert.True(TestSettings.Flag);
        Assert.Equal(3, TestSettings.Count);
        Assert.Equal(new Version(1, 0, 0), TestSettings.SettingsVersion);

        DateTime changed = new(2024, 5, 6, 7, 8, 9);
        (TestSettings.Flag, TestSettings.Count, TestSettings.Rate, TestSettings.SettingsVersion, TestSettings.Changed, TestSettings.Phrase) =
            (false, 42, 2.5, new Version(2, 1), changed, "secret");
        TestSettings.SaveSettings();
        // Count is saved on its own through the expression overload, so the stored 7 replaces the
        // 42 written by the full save.
        TestSettings.Count = 7;
        MauiSettingsGeneric<TestSettings>.SaveSetting(s => TestSettings.Count);

        MauiPlatform.Install(folder);
        // Defaults are loaded first and then the stored values, to show that the 7 comes from
        // storage and not from the static left in memory.
        TestSettings.LoadDefaultSettings();
        Assert.Equal(3, TestSettings.Count);
        TestSettings.LoadSettings();
        Assert.Equal((false, 7, 2.5, new Version(2, 1), changed, "secret"),
            (TestSettings.Flag, TestSettings.Count, TestSettings.Rate, TestSettings.SettingsVersion, TestSettings.Changed, TestSettings.Phrase));

        // After deleting, a load falls back to the defaults again, including the secure Phrase.
        TestSettings.DeleteSettings();
        TestSettings.Count = 0;
        TestSettings.LoadSettings();
        Assert.Equal((true, 3, ""), (TestSettings.Flag, TestSettings.Count, TestSettings.Phrase));
    }

    [Fact]
    public async Task EncryptedSettingsLoadOnlyWithTheirPassPhrase()
    {
        MauiPlatform.Install(NewFolder());
        TestSettings.Company = "ACME Ltd.";
        await TestSettings.SaveSettingsAsync(null, "right");
        // The secure value written under T_Company does not hold the plain text.
        Assert.DoesNotContain("ACME", await SecureStorage.Default.GetAsync("T_Company"));

        TestSettings.Company = "";
        // A wrong pass phrase, or none, leaves the encrypted setting at its current empty value
        // without throwing.
        await TestSettings.LoadSettingsAsync(null, "wrong");
        Assert.Equal("", TestSettings.Company);
        TestSettings.LoadSettings();
        Assert.Equal("", TestSettings.Company);
        await TestSettings.LoadSettingsAsync(null, "right");
        Assert.Equal("ACME Ltd.", TestSettings.Company);

        // A cloud copy: its key is tried without applying anything, then applied with the right one.
        var copy = await TestSettings.ToDictionaryAsync(null, "right");
        TestSettings.Company = "";
        // TryLoadSettingsAsync only tests the pass phrase against the copy; Company stays empty
        // even when it succeeds.
        Assert.False(await TestSettings.TryLoadSettingsAsync(copy, null, "wrong"));
        Assert.True(await TestSettings.TryLoadSettingsAsync(copy, null, "right"));
        Assert.Equal("", TestSettings.Company);
        await TestSettings.LoadSettingsAsync(copy, null, true, "right");
        Assert.Equal("ACME Ltd.", TestSettings.Company);

        string cipher = EncryptionManager.EncryptStringToBase64String("text", EncryptionManager.GetSaltFromHexString("A1B2"));
        Assert.Equal("text", EncryptionManager.DecryptStringFromBase64String(cipher, EncryptionManager.GetSaltFromHexString("A1B2")));
        // Decrypting with a salt from a different hex string throws rather than returning wrong
        // text.
        Assert.ThrowsAny<CryptographicException>(() => EncryptionManager.DecryptStringFromBase64String(cipher, EncryptionManager.GetSaltFromHexString("A1B3")));
    }

    /// <summary>
    /// The pages only need distinct types, so navigation results can be told apart by the current
    /// page's type.
    /// </summary>
    public class HomePage : ContentPage;
    public class DetailPage : ContentPage;
    public class ShellViewModel;

    public class TestApp : Application
    {
        /// <summary>
        /// Two root shell items share the HomePage template; OtherPage is the second root, used by
        /// GoToRootAsync.
        /// </summary>
        protected override Window CreateWindow(IActivationState? activationState) => new(new Shell
        {
            Items =
            {
                new ShellContent { Route = "HomePage", ContentTemplate = new DataTemplate(typeof(HomePage)) },
                new ShellContent { Route = "OtherPage", ContentTemplate = new DataTemplate(typeof(HomePage)) },
            }
        });
    }

    [Fact]
    public async Task NavigatorGoesToRegisteredRoutesBackAndToTheRootAndTellsWhenItCannot()
    {
        MauiPlatform.Install(NewFolder());
        // DetailPage is registered as a pushed route, not a shell item, so going there leaves the
        // root.
        Routing.RegisterRoute("DetailPage", typeof(DetailPage));
        MauiAppBuilder builder = MauiApp.CreateBuilder().UseMauiApp<TestApp>().ConfigureCoreLibrary()
            .ConfigureShellNavigator<ShellViewModel>("HomePage", ["HomePage", "OtherPage"]);
        MauiApp app = builder.Build();
        IShellNavigator navigator = app.Services.GetRequiredService<IShellNavigator>();
        Assert.Same(ShellNavigator.Instance, navigator);
        Shell shell = (Shell)MauiPlatform.Start(app).Page!;
        navigator.SubscribeNavigated();

        Assert.True(await navigator.GoToAsync("DetailPage", new() { ["id"] = 5 }));
        Assert.IsType<DetailPage>(shell.CurrentPage);
        Assert.False(navigator.IsCurrentPathRoot());
        Assert.Equal("//HomePage", navigator.PreviousRoute);
        // An unknown route reports false instead of throwing.
        Assert.False(await navigator.GoToAsync("NoSuchPage"));

        Assert.True(await navigator.GoBackAsync(timeout: 10));
        Assert.IsType<HomePage>(shell.CurrentPage);
        Assert.True(await navigator.GoToRootAsync("OtherPage"));
        Assert.Equal("//OtherPage", shell.CurrentState.Location.OriginalString);
        Assert.True(navigator.IsCurrentPathRoot());

        // The queued answer is what the dialog returns; "Yes" matches the accept button, so the
        // call returns true.
        MauiPlatform.Answers.Enqueue("Yes");
        Assert.True(await navigator.DisplayAlertAsync("Sure?", "Really?", "Yes", "No"));
        MauiPlatform.Stop();
    }

    [Fact]
    public async Task DispatchRunsOnTheUiThreadOrInlineAndBusyCountsNestedCalls()
    {
        MauiPlatform.Install(NewFolder());
        DispatchManager manager = new(MauiPlatform.Dispatcher);
        Assert.Equal("UI", await manager.DispatchAsync(() => Thread.CurrentThread.Name));
        List<string> order = [];
        await manager.DispatchAsync(() =>
        {
            // The action already runs on the UI thread, so preferImmediate false queues it while
            // the default call runs at once; that puts "inline" first.
            manager.Dispatch(() => order.Add("queued"), preferImmediate: false);
            manager.Dispatch(() => order.Add("inline"));
        });
        // The empty dispatch waits for the queued action to run before the order is checked.
        await manager.DispatchAsync(() => { });
        Assert.Equal(["inline", "queued"], order);
        // An exception thrown in the action reaches the awaiting caller.
        await Assert.ThrowsAsync<InvalidOperationException>(() => manager.DispatchAsync(() => throw new InvalidOperationException()));

        BusyViewModel vm = new();
        // Busy is a counter: two raises and one lower still leave it busy, and the second lower
        // clears it.
        vm.SetBusy();
        await vm.SetBusyAsync(true, MauiPlatform.Dispatcher);
        vm.SetBusy(false);
        await manager.DispatchAsync(() => { });
        Assert.True(vm.IsBusy);
        await vm.SetBusyAsync(false, MauiPlatform.Dispatcher);
        Assert.False(vm.IsBusy);
        // Lowering at zero does not go below zero, so one raise afterwards makes it busy again.
        vm.SetBusy(false);
        vm.SetBusy();
        Assert.True(vm.IsBusy);
    }

    class BusyViewModel : ViewModelBase;

    [Fact]
    public async Task LicenceCheckIsRefusedWhenNoServerAnswers()
    {
        using TcpListener probe = new(IPAddress.Loopback, 0);
        // Binding port 0 and stopping at once gives a loopback port with no listener, so every
        // licence request fails to connect.
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        MauiApp app = MauiApp.CreateBuilder().ConfigureLicensing(new Uri($"http://127.0.0.1:{port}/"), "").ConfigureAppUpdater().Build();
        ILicenseManager manager = app.Services.GetRequiredService<ILicenseManager>();

        LicenseInfo license = new() { License = "ABCD-EFGH", IsValid = true };
        // A failed activation reports neither success nor validity, and it also clears IsValid on
        // the licence passed in.
        ILicenseQueryResult? result = await manager.ActivateLicenseAsync(license);
        Assert.False(result!.Success);
        Assert.False(result.Valid);
        Assert.False(license.IsValid);
        Assert.False((await manager.CheckLicenseAsync(license))!.Success);
        Assert.False(await app.Services.GetRequiredService<IAppUpdateManager>().CheckForUpdateAsync("product"));
    }

    [Fact]
    public async Task EventManagerKeepsAndFilesEventsAndNeverThrows()
    {
        string folder = NewFolder();
        MauiPlatform.Install(folder);
        EventManager events = new(MauiPlatform.Dispatcher);
        events.ConfigureLogger(true, Path.Combine(folder, "logs"), TelmeNia.Logging.Enums.LogLevel.Information);

        // Each log call returns true once the event is taken; LogWarning with null returns false
        // and does not throw.
        Assert.True(events.LogError(new InvalidOperationException("disk full"), showAlert: true));
        Assert.True(events.LogInfo(new AppInfoEvent { Message = "loaded", SourceName = "Test" }));
        Assert.True(events.LogEvent(new AppEvent { Message = "an event" }));
        Assert.False(events.LogWarning(null!));
        // Events are added on the dispatcher, so a round trip is awaited before the list is read.
        await MauiPlatform.Dispatcher.InvokeAsync(() => true);
        Assert.Equal(["disk full", "loaded", "an event"], events.Events.Select(e => e.Message));
        Assert.IsType<InvalidOperationException>(Assert.IsType<AppErrorEvent>(events.Events[0]).Exception);
        string log = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "logs")).Single());
        Assert.Contains("disk full", log);
        Assert.Contains("an event", log);

        string file = Path.Combine(folder, "a-file");
        File.WriteAllText(file, "");
        // Pointing the logger at an existing file instead of a folder must not make logging fail:
        // the error is still kept.
        events.ConfigureLogger(true, file, TelmeNia.Logging.Enums.LogLevel.Trace);
        Assert.True(events.LogError(new Exception("still kept")));
        events.Clear();
        await MauiPlatform.Dispatcher.InvokeAsync(() => true);
        Assert.Empty(events.Events);
    }
}
