using System.Diagnostics;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.Views;
using PrintCostCalculator3d.Views.Modals;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;

using static App.Tests.TestApp;

namespace App.Tests;

/// <summary>Job "print servers": the print-servers page, its dashboard and the "select files from a print server" dialog,
/// through the app's own view models against the stand-in server on 127.0.0.1 (behind the Pro gate), and the Lite
/// version's try, which ends at the app's Pro-only message.</summary>
[Collection("App")]
public class Print3dServersTests
{
    /// <summary>Starts the app over a new data folder, waits until it has loaded, and closes the first-run dialogs.</summary>
    static async Task<MauiApp> Start()
    {
        MauiApp app = await TestApp.Start(NewFolder());
        // The first run opens the welcome and then the initial-setup dialog over the calculator; each is closed (as `back` does).
        foreach (Type dialog in new[] { typeof(WelcomeModalPage), typeof(InitialSetupModalPage) })
        {
            await WaitFor(() => Shell.Current?.CurrentPage?.GetType() == dialog, dialog.Name);
            await Ui(() => Shell.Current.Navigation.PopModalAsync());
        }
        return app;
    }

    /// <summary>Adds a server as the new-server dialog does (its own Save) and returns the page's list after the page has
    /// loaded it and, on appearing again, refreshed every server.</summary>
    static async Task<Print3dServersPageViewModel> AddServersAsync(MauiApp app, params (Print3dServerTarget Target, string Address)[] servers)
    {
        foreach ((Print3dServerTarget target, string address) in servers)
        {
            SettingsPrint3dNewServerModalPageViewModel dialog = await Resolve<SettingsPrint3dNewServerModalPageViewModel>(app);
            await Ui(() => { dialog.Target = target; dialog.ServerAddress = address; dialog.AccessToken = "test-key"; return true; });
            await dialog.SaveCommand.ExecuteAsync(null);
        }
        Print3dServersPageViewModel page = await Resolve<Print3dServersPageViewModel>(app);
        // The page's first load takes the saved list (the data changed; its first appearing leaves the load to it); when the
        // page appears again, it refreshes every server.
        page.Pages_Loaded(null!, EventArgs.Empty);
        await WaitFor(() => page.AvailableServers?.Count == servers.Length && !AppData.DataChanged, "the saved servers");
        await Ui(() => { page.OnAppearing(); page.OnAppearing(); return true; });
        await WaitFor(() => page.AvailableServers!.Any(s => s.IsOnline && s.Files.Count > 0 && s.Jobs.Count > 0), "a refreshed server");
        return page;
    }

    /// <summary>The page lists the saved servers; the one the stand-in answers shows its printers, active printer and jobs,
    /// the one where nothing answers is reported offline.</summary>
    [Fact]
    public async Task ThePageShowsTheServersPrintersAndAServerNotThereOffline()
    {
        int port = LicenceAndCloudTests.FreePort();
        using Process server = await LicenceAndCloudTests.StartApiServerAsync(port);
        try
        {
            MauiApp app = await Start();
            Print3dServersPageViewModel page = await AddServersAsync(app, (Print3dServerTarget.Moonraker, $"http://127.0.0.1:{port}/moonraker"),
                (Print3dServerTarget.RepetierServerPro, $"http://127.0.0.1:{LicenceAndCloudTests.FreePort()}"));

            IPrint3dServerClient moonraker = page.AvailableServers!.Single(s => s.Target == Print3dServerTarget.Moonraker);
            Assert.True(moonraker.IsOnline);
            Assert.Equal(["voron", "mk3s", "ender3"], moonraker.Printers.Select(p => p.Slug));
            Assert.Equal("voron", moonraker.ActivePrinter?.Slug);
            Assert.Equal("frame_corner.gcode", moonraker.Jobs.FirstOrDefault()?.FileName);
            IPrint3dServerClient notThere = page.AvailableServers!.Single(s => s.Target == Print3dServerTarget.RepetierServerPro);
            await page.RefreshItemCommand.ExecuteAsync(notThere);     // the row's Refresh button
            Assert.False(notThere.IsOnline);
        }
        finally { server.Kill(); }
    }

    /// <summary>The page's dashboard (its own ShowDashboard) shows the active printer, its jobs and files and the toolhead as
    /// the stand-in computes them from its data.</summary>
    [Fact]
    public async Task TheDashboardShowsTheActivePrintersJobsAndFiles()
    {
        int port = LicenceAndCloudTests.FreePort();
        using Process server = await LicenceAndCloudTests.StartApiServerAsync(port);
        try
        {
            MauiApp app = await Start();
            Print3dServersPageViewModel page = await AddServersAsync(app, (Print3dServerTarget.RepetierServerPro, $"http://127.0.0.1:{port}/repetier"));

            await await Ui(() => page.ShowDashboardCommand.ExecuteAsync(page.AvailableServers![0]));
            Print3dServerDashboardModalPageViewModel? dashboard = null;
            await WaitFor(() => (dashboard = Shell.Current?.CurrentPage?.BindingContext as Print3dServerDashboardModalPageViewModel)?.Gcodes.Count > 0 && dashboard.ActiveToolhead is not null && dashboard.Client?.Jobs.Count > 0, "the dashboard");

            Assert.Equal("voron", dashboard!.Client?.ActivePrinter?.Slug);
            Assert.Equal(["frame_corner.gcode", "cable_clip.gcode", "skirt_duct.gcode"], dashboard.Gcodes.Select(g => g.FileName));
            Assert.Equal(["frame_corner.gcode", "cable_clip.gcode"], dashboard.Client!.Jobs.Select(j => j.FileName));
            Assert.Equal(240, dashboard.ActiveToolhead?.TempSet);
        }
        finally { server.Kill(); }
    }

    /// <summary>The "select files from a print server" dialog, opened over the print-job dialog as the code does behind the Pro
    /// gate, lists the server's files; the picked one comes back to the print-job dialog with its print time (h) and volume (cm³).</summary>
    [Fact]
    public async Task AFilePickedFromAServerBringsItsPrintTimeAndVolumeIntoThePrintJob()
    {
        int port = LicenceAndCloudTests.FreePort();
        using Process server = await LicenceAndCloudTests.StartApiServerAsync(port);
        try
        {
            MauiApp app = await Start();
            await AddServersAsync(app, (Print3dServerTarget.Moonraker, $"http://127.0.0.1:{port}/moonraker"));
            await Ui(() => ShellNavigator.Instance.GoToAsync("NewPrintJobInfoModalPage"));
            NewPrintJobInfoModalPageViewModel? job = null;
            await WaitFor(() => (job = Shell.Current?.CurrentPage?.BindingContext as NewPrintJobInfoModalPageViewModel) is not null, "the print-job dialog");
            await Ui(() => ShellNavigator.Instance.GoToAsync("SelectFilesFromPrint3dServerModalPage"));
            SelectFilesFromPrint3dServerModalPageViewModel? select = null;
            await WaitFor(() => (select = Shell.Current?.CurrentPage?.BindingContext as SelectFilesFromPrint3dServerModalPageViewModel)?.PrintServerFiles.Count > 0, "the server's files");

            Assert.Equal(["frame_corner.gcode", "cable_clip.gcode", "skirt_duct.gcode"], select!.PrintServerFiles.Select(f => f.FileName));
            await Ui(() => select.SelectedPrintServerFile = select.PrintServerFiles[0]);
            await select.UseSelectedItemCommand.ExecuteAsync(null);

            await WaitFor(() => job!.JobFile is not null, "the picked file in the print-job dialog");
            Assert.Equal(("frame_corner.gcode", 2d, 18.25), (job!.JobFile!.Name, job.JobFile.PrintTime, job.JobFile.Volume));
        }
        finally { server.Kill(); }
    }

    /// <summary>In the Lite version the print-job dialog's "load from print server" ends at the app's Pro-only message.</summary>
    [Fact]
    public async Task LoadingFilesFromAServerEndsAtTheProMessageInLite()
    {
        MauiApp app = await Start();
        NewPrintJobInfoModalPageViewModel job = await Resolve<NewPrintJobInfoModalPageViewModel>(app);
        Assert.True(job.IsLightVersion);
        MauiPlatform.Answers.Enqueue($"{Strings.ActionLoadFromPrintServer} ({Strings.ProVersion})");

        await job.SelectAndProcessFilesCommand.ExecuteAsync("single");

        lock (MauiPlatform.Log) Assert.Contains(MauiPlatform.Log, line => line.StartsWith($"alert: {Strings.ProVersion} - {Strings.FeatureOnlyAvailableInProVersionDots}"));
    }
}
