using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d;
using PrintCostCalculator3d.Models.Purchase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.ViewModels.Settings;
using PrintCostCalculator3d.Views.Settings;
using TelmeNia.API.LexOffice;
using TelmeNia.API.SevDesk;
using TelmeNia.Print3d.SQLite;

using static App.Tests.TestApp;

namespace App.Tests;

/// <summary>Job "licence": licence, purchases, updates, cloud account and sync, accounting import — each through the app's
/// own view models on the platform stand-in, against what answers here (no licence server, unpaid billing, the local
/// sign-in and database stand-ins, the stand-in accounting server on 127.0.0.1).</summary>
[Collection("App")]
public class LicenceAndCloudTests
{
    static MauiApp Start()
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N")), typeof(PrintCostCalculator3d.App).Assembly);
        while (MauiPlatform.Answers.TryDequeue(out _)) { }
        MauiApp app = MauiProgram.CreateMauiApp();
        MauiPlatform.Start(app);
        return app;
    }

    static void Shown(string text)
    {
        lock (MauiPlatform.Log) Assert.True(MauiPlatform.Log.Any(line => line.Contains(text)), $"not shown: {text}\n{string.Join("\n", MauiPlatform.Log)}");
    }

    /// <summary>A key in the key format is sent to the licence server the app names; nothing answers it here, so the key is
    /// refused with the app's own message, nothing is saved and the app stays Lite.</summary>
    [Fact]
    public async Task AKeyIsRefusedAndTheAppStaysLite()
    {
        MauiApp app = Start();
        EnterLicenseModalPageViewModel vm = await Resolve<EnterLicenseModalPageViewModel>(app);
        await Ui(() => vm.License = "AR-notakey0-notakey0-notakey0");

        Assert.True(vm.SaveCommand.CanExecute(null));

        await vm.SaveCommand.ExecuteAsync(null);

        Shown(Strings.LicenseKeyInvalidOrOfflineDialogHeadline);
        Assert.False(vm.LicenseStatus);
        Assert.True(vm.IsLightVersion);
        Assert.False(vm.LicenseValid);
        Assert.DoesNotContain("notakey0", SettingsApp.LicenseInfo ?? string.Empty);
    }

    /// <summary>The store page and the purchase manager go to the billing stand-in, which takes no payment: nothing is
    /// owned afterwards, the Pro upgrade stays unbought, and the shell's restore entry shows the app's own message.</summary>
    [Fact]
    public async Task APurchaseStaysUnpaid()
    {
        MauiApp app = Start();
        InAppPurchaseStoreModalPageViewModel store = await Resolve<InAppPurchaseStoreModalPageViewModel>(app);
        await store.OnAppearing();
        await store.PurchaseProUpgradeCommand.ExecuteAsync(PurchaseManager.ProProductId);

        Assert.Null(await PurchaseManager.Instance.PurchaseProductAsync(PurchaseManager.ProProductId));
        Assert.False(await PurchaseManager.Instance.CheckIfItemIsPurchasedAsync(PurchaseManager.ProProductId));
        Assert.False(SettingsApp.License_ProUpgradePurchased);
        Assert.True(store.IsLightVersion);

        AppShellViewModel shell = await Ui(() => (AppShellViewModel)MauiPlatform.Window!.Page!.BindingContext);
        await shell.RestorePurchasesCommand.ExecuteAsync(null);
        Shown(Strings.DialogFeatureNotAvailableYetHeadline);
    }

    /// <summary>The shell footer's update check asks the update address; no answer means no update.</summary>
    [Fact]
    public async Task NoAnswerMeansNoUpdate()
    {
        MauiApp app = Start();
        AppShellViewModel shell = await Ui(() => (AppShellViewModel)MauiPlatform.Window!.Page!.BindingContext);
        await shell.CheckForUpdatesCommand.ExecuteAsync(null);
        await Ui(() => true);
        Assert.False(shell.IsUpdateAvailable);
        Assert.False(shell.IsCheckingForUpdates);
    }

    /// <summary>Sign up on the auth page, the local printers go up to the cloud stand-in on sign-in, the account page logs
    /// out, and a second sign-in with no local printers brings them back down, as does the load-from-cloud command.</summary>
    [Fact]
    public async Task ACloudSyncRoundTripBringsBackTheUploadedData()
    {
        // Started until its loading page has loaded the data: a later load would replace the printers set below.
        MauiApp app = await TestApp.Start(NewFolder());
        const string email = "maker@local.example", password = "secret-pass-1";
        AuthPageViewModel signUp = await Resolve<AuthPageViewModel>(app);
        await Ui(() => { signUp.Index = 1; signUp.DisplayName = "Maker"; signUp.EmailAddress = email; signUp.Password = password; signUp.PasswordRepeat = password; return true; });
        await signUp.RegisterCommand.ExecuteAsync("email");
        Assert.True(signUp.IsLoggedIn);

        Printer3d printer = new() { Id = Guid.NewGuid(), Model = "Round trip" };
        AppData.Printers = [printer];
        FirebaseAccountModalPageViewModel account = await Resolve<FirebaseAccountModalPageViewModel>(app);
        await account.LogoutCommand.ExecuteAsync(null);

        await SignInAsync(app, email, password);           // cloud has no printers yet: the local ones go up
        await (await Resolve<FirebaseAccountModalPageViewModel>(app)).LogoutCommand.ExecuteAsync(null);
        AppData.Printers = [];                              // a second device: nothing local
        await SignInAsync(app, email, password);           // the cloud's printers come down

        Assert.Contains(AppData.Printers, p => p.Id == printer.Id && p.Model == "Round trip");

        AppData.Printers = [];                              // nothing local again: the load-from-cloud command brings them back
        await signUp.LoadDataFromFirebaseCommand.ExecuteAsync(null);
        Assert.Contains(AppData.Printers, p => p.Id == printer.Id && p.Model == "Round trip");
        await WaitFor(() => !signUp.IsLoadingFirebase && !signUp.IsBusy, "the end of the load");
    }

    /// <summary>A sign-up with an email that is taken and a sign-in with a wrong password are refused by the sign-in
    /// stand-in; each ends at the app's own message and nobody is signed in.</summary>
    [Fact]
    public async Task ARefusedSignUpOrSignInGetsTheFailedMessage()
    {
        MauiApp app = Start();
        const string email = "refused@local.example", password = "secret-pass-1";
        AuthPageViewModel auth = await Resolve<AuthPageViewModel>(app);
        await Ui(() => { auth.Index = 1; auth.DisplayName = "Maker"; auth.EmailAddress = email; auth.Password = password; auth.PasswordRepeat = password; return true; });
        await auth.RegisterCommand.ExecuteAsync("email");
        await (await Resolve<FirebaseAccountModalPageViewModel>(app)).LogoutCommand.ExecuteAsync(null);

        await auth.RegisterCommand.ExecuteAsync("email");
        Shown(Strings.DialogRegisterFailedHeadline);
        await Ui(() => { auth.Index = 0; auth.Password = "wrong-pass-1"; return true; });
        await auth.LoginCommand.ExecuteAsync(null);
        Shown(Strings.DialogLoginFailedHeadline);
        Assert.False(auth.IsLoggedIn);
    }

    static async Task SignInAsync(MauiApp app, string email, string password)
    {
        AuthPageViewModel signIn = await Resolve<AuthPageViewModel>(app);
        await Ui(() => { signIn.Index = 0; signIn.EmailAddress = email; signIn.Password = password; return true; });
        MauiPlatform.Answers.Enqueue(null);                // first sign-in on this device: not "local settings up", but
        MauiPlatform.Answers.Enqueue(Strings.Overwrite);   // "cloud down", which syncs the data both ways
        await signIn.LoginCommand.ExecuteAsync(null);
        Assert.True(signIn.IsLoggedIn);
    }

    /// <summary>The LexOffice import behind the Pro gate (the settings page's own command) reads the customers of the
    /// stand-in accounting server on 127.0.0.1 and stores them; the customer page in the Lite version shows the Pro gate.</summary>
    [Fact]
    public async Task TheLexOfficeImportStoresTheServicesCustomers()
    {
        int port = FreePort();
        using Process server = await StartApiServerAsync(port);
        try
        {
            LexOfficeClient.BaseUri = $"http://127.0.0.1:{port}/lexoffice/v1";
            MauiApp app = Start();
            for (int i = 0; i < 100 && AppData.Customers is null; i++) await Task.Delay(100);   // the start loads the data
            SettingsSynchronizationLexOfficePageViewModel lex = await Resolve<SettingsSynchronizationLexOfficePageViewModel>(app);
            Assert.True(lex.IsLightVersion);
            await Ui(() => lex.AccessToken = "lex-token");

            await lex.SynchronizeCustomersCommand.ExecuteAsync(true);

            List<Customer3d> stored = await DatabaseHandler.Instance.GetCustomersWithChildrenAsync();
            Assert.Equal(3, stored.Count(c => c.Handler == LexOfficeClient.HandlerName));
            Assert.Contains(stored, c => c.Name == "Muster Werkstatt GmbH" && c.VAT == "DE123456789");
        }
        finally { server.Kill(); }
    }

    /// <summary>The LexOffice page's buttons follow sync switched on after the token; its "sync all" with customer and vendor
    /// sync on asks once, then imports without asking again.</summary>
    [Fact]
    public async Task TheLexOfficeSyncAllAsksOnce()
    {
        int port = FreePort();
        using Process server = await StartApiServerAsync(port);
        try
        {
            LexOfficeClient.BaseUri = $"http://127.0.0.1:{port}/lexoffice/v1";
            MauiApp app = Start();
            for (int i = 0; i < 100 && AppData.Customers is null; i++) await Task.Delay(100);
            SettingsSynchronizationLexOfficePage page = await Resolve<SettingsSynchronizationLexOfficePage>(app);
            SettingsSynchronizationLexOfficePageViewModel lex = (SettingsSynchronizationLexOfficePageViewModel)page.BindingContext;
            await Ui(() => lex.AccessToken = "lex-token");
            bool vendorsRefreshed = false;
            lex.SynchronizeVendorsCommand.CanExecuteChanged += (_, _) => vendorsRefreshed = true;
            await Ui(() => { lex.EnableSync = true; lex.SyncCustomers = true; lex.SyncVendors = true; return true; });
            // sync switched on after the token: the scan and sync-all buttons follow it, and so does the vendor command
            Assert.Equal(2, await Ui(() => page.GetVisualTreeDescendants().OfType<Button>().Count(b => b.Command is not null && b.IsEnabled)));
            Assert.True(vendorsRefreshed);
            int asked = 0;
            MauiPlatform.Answer = ask => { Interlocked.Increment(ref asked); return Task.FromResult<string?>(Strings.Sync); };
            try { await lex.SyncAllActiveCommand.ExecuteAsync(null); }
            finally { MauiPlatform.Answer = null; }

            Assert.Equal(1, asked);
            Assert.Equal(3, (await DatabaseHandler.Instance.GetCustomersWithChildrenAsync()).Count(c => c.Handler == LexOfficeClient.HandlerName));
        }
        finally { server.Kill(); }
    }

    /// <summary>The SevDesk import behind the Pro gate (the settings page's own command) takes only the service's
    /// customers, keeps the service's id beside the app's own and stores a person under first and last name; a second
    /// import updates the stored customers instead of adding them again. The page's buttons follow sync switched on after the
    /// token.</summary>
    [Fact]
    public async Task TheSevDeskImportStoresTheServicesCustomers()
    {
        int port = FreePort();
        using Process server = await StartApiServerAsync(port);
        try
        {
            SevDeskClient.BaseUri = $"http://127.0.0.1:{port}/sevdesk/v1";
            MauiApp app = Start();
            for (int i = 0; i < 100 && AppData.Customers is null; i++) await Task.Delay(100);
            SettingsSynchronizationSevDeskPage page = await Resolve<SettingsSynchronizationSevDeskPage>(app);
            SettingsSynchronizationSevDeskPageViewModel sev = (SettingsSynchronizationSevDeskPageViewModel)page.BindingContext;
            await Ui(() => sev.AccessToken = "sev-token");
            bool vendorsRefreshed = false;
            sev.SynchronizeVendorsCommand.CanExecuteChanged += (_, _) => vendorsRefreshed = true;
            await Ui(() => { sev.EnableSync = true; sev.SyncVendors = true; return true; });
            // sync switched on after the token: the scan and sync-all buttons follow it, and so does the vendor command
            Assert.Equal(2, await Ui(() => page.GetVisualTreeDescendants().OfType<Button>().Count(b => b.Command is not null && b.IsEnabled)));
            Assert.True(vendorsRefreshed);

            await sev.SynchronizeCustomersCommand.ExecuteAsync(true);
            await sev.SynchronizeCustomersCommand.ExecuteAsync(true);

            List<Customer3d> stored = [.. (await DatabaseHandler.Instance.GetCustomersWithChildrenAsync()).Where(c => c.Handler == SevDeskClient.HandlerName)];
            Assert.Equal(["901", "902"], stored.Select(c => c.CustomerId).Order());
            Assert.Contains(stored, c => c.Name == "Jonas" && c.LastName == "Weber" && !c.IsCompany && c.Addresses.Single().City == "München");
        }
        finally { server.Kill(); }
    }

    static string Repo([CallerFilePath] string file = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file)!, "..", ".."));

    internal static int FreePort()
    {
        TcpListener listener = new(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>The project's stand-in server (stubs/ApiServer, built with the solution) as a child process on 127.0.0.1.</summary>
    internal static async Task<Process> StartApiServerAsync(int port)
    {
        string project = Path.Combine(Repo(), "stubs", "ApiServer");
        string dll = Path.Combine(project, "bin", "Debug", "net10.0", "ApiServer.dll");
        if (!File.Exists(dll)) Process.Start("dotnet", ["build", Path.Combine(project, "ApiServer.csproj")])!.WaitForExit();
        Process server = Process.Start(new ProcessStartInfo("dotnet", [dll, "--port", port.ToString(), "--data", Path.Combine(project, "data.json")]) { RedirectStandardOutput = true })!;
        for (int i = 0; i < 100; i++)
            try { using TcpClient probe = new(); await probe.ConnectAsync(IPAddress.Loopback, port); return server; }
            catch (SocketException) { await Task.Delay(100); }
        server.Kill();
        throw new TimeoutException("the stand-in server did not start");
    }
}
