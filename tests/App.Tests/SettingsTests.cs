using System.Globalization;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.ViewModels.Settings;
using PrintCostCalculator3d.Views;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.EventLogger;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

using static App.Tests.TestApp;

namespace App.Tests;

/// <summary>Job "settings": settings pages, backup and restore, clearing data sets and the event log, through the app's own
/// view models in a started app on the platform stand-in (preferences kept in the data folder).</summary>
[Collection("App")]
public class SettingsTests
{
    /// <summary>Answers the platform's questions with <paramref name="answer"/> (null: dismissed) while <paramref name="work"/> runs.</summary>
    static async Task Answering(Func<Ask, string?> answer, Func<Task> work)
    {
        MauiPlatform.Answer = ask => Task.FromResult(answer(ask));
        try { await work(); }
        finally { MauiPlatform.Answer = null; }
    }

    /// <summary>Accepts the alert titled <paramref name="title"/>, dismisses every other question.</summary>
    static string? Accept(Ask ask, string title) => ask.Kind == "alert" && ask.Title == title ? ask.Choices[0] : null;

    /// <summary>The job: a default margin set on the calculator defaults page is saved, is there after the app restarts over
    /// the same data folder, and is the calculator's default.</summary>
    [Fact]
    public async Task ADefaultMarginIsTheCalculatorsDefaultAfterARestart()
    {
        string folder = NewFolder();
        MauiApp app = await Start(folder);
        SettingsCalculatorDefaultsPageViewModel defaults = await Resolve<SettingsCalculatorDefaultsPageViewModel>(app);
        await Ui(() => defaults.Margin = 42.5);

        SettingsApp.LoadDefaultSettings();
        Assert.NotEqual(42.5, SettingsApp.Calculator_Margin);
        app = await Start(folder);

        CalculatorPageViewModel calculator = await Resolve<CalculatorPageViewModel>(app);
        Assert.Equal(42.5, calculator.Margin);
        Assert.Equal(42.5, (await Resolve<SettingsCalculatorDefaultsPageViewModel>(app)).Margin);
    }

    /// <summary>A language picked on the language page is saved; after a restart it is the app's language and the UI
    /// thread's culture (number formats; the app ships only English texts). The UI thread's culture is put back after.</summary>
    [Fact]
    public async Task APickedLanguageIsTheAppsCultureAfterARestart()
    {
        string folder = NewFolder();
        MauiApp app = await Start(folder);
        CultureInfo culture = await Ui(() => CultureInfo.CurrentCulture), uiCulture = await Ui(() => CultureInfo.CurrentUICulture);
        try
        {
            SettingsLanguagePageViewModel language = await Resolve<SettingsLanguagePageViewModel>(app);
            await Ui(() => language.CurrentLanguage = language.Languages.Single(l => l.Code == "de-DE"));
            Assert.Equal("de-DE", SettingsApp.Localization_CultureCode);

            SettingsApp.LoadDefaultSettings();
            app = await Start(folder);
            await Ui(() => true);
            Assert.Equal("de-DE", (await Resolve<SettingsLanguagePageViewModel>(app)).CurrentLanguage?.Code);
            Assert.Equal("42,5", await Ui(() => 42.5.ToString()));
            Assert.Equal("de-DE", Strings.Culture?.Name);
        }
        finally
        {
            MauiPlatform.Dispatcher.Dispatch(() => (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture));
            await Ui(() => true);
        }
    }

    /// <summary>A currency culture picked on the currency page is saved and stays saved when the page opens again (a new
    /// view model, which starts from the app's current culture).</summary>
    [Fact]
    public async Task APickedCurrencyCultureIsKeptWhenTheCurrencyPageOpensAgain()
    {
        MauiApp app = await Start(NewFolder());
        SettingsCalculatorCurrencyPageViewModel currency = await Resolve<SettingsCalculatorCurrencyPageViewModel>(app);
        await Ui(() => currency.SelectedCulture = currency.Cultures.Single(c => c.Name == "de-DE"));
        Assert.Equal("de-DE", SettingsApp.Calculator_OverwriteCurrencyCulture);

        Assert.Equal("de-DE", (await Resolve<SettingsCalculatorCurrencyPageViewModel>(app)).SelectedCulture?.Name);
        Assert.Equal("de-DE", SettingsApp.Calculator_OverwriteCurrencyCulture);
    }

    /// <summary>"Delete all settings" on the settings hub, once confirmed, removes the stored settings: after a restart a
    /// changed default is back at its default, whatever the memory held.</summary>
    [Fact]
    public async Task DeletedSettingsAreAtTheirDefaultsAfterARestart()
    {
        string folder = NewFolder();
        MauiApp app = await Start(folder);
        SettingsCalculatorDefaultsPageViewModel defaults = await Resolve<SettingsCalculatorDefaultsPageViewModel>(app);
        await Ui(() => defaults.Margin = 42.5);
        SettingsViewModel hub = await Resolve<SettingsViewModel>(app);
        await Answering(ask => Accept(ask, Strings.DialogDeleteAllSettingsHeadline), () => hub.DeleteAllSettingsCommand.ExecuteAsync(null));

        SettingsApp.Calculator_Margin = 42.5;
        app = await Start(folder);
        Assert.Equal(50, (await Resolve<SettingsCalculatorDefaultsPageViewModel>(app)).Margin);
    }

    /// <summary>A backup writes the settings to a file; after a change, restoring that file brings back what it held, also
    /// in the store (a new page reads it). A backup made with a password, restored with it, keeps the settings the app
    /// stores encrypted (the company name) over a restart.</summary>
    [Fact]
    public async Task ARestoredBackupBringsBackItsSettings()
    {
        string folder = NewFolder();
        MauiApp app = await Start(folder);
        SettingsCalculatorDefaultsPageViewModel defaults = await Resolve<SettingsCalculatorDefaultsPageViewModel>(app);
        SettingsCalculatorExportCompanyInfoPageViewModel company = await Resolve<SettingsCalculatorExportCompanyInfoPageViewModel>(app);
        await Ui(() => { defaults.TaxRate = 7; company.CompanyName = "Filamentwerk Kiel"; return true; });
        SettingsBackupPageViewModel backup = await Resolve<SettingsBackupPageViewModel>(app);
        await Ui(() => backup.Password = "secret-pass-1");
        await Answering(ask => ask.Kind == "save" ? string.Empty : null, () => backup.BackupCommand.ExecuteAsync(null));
        string file = Assert.Single(Directory.GetFiles(Path.Combine(MauiPlatform.DataFolder, "Documents", "Backups"), "*.json"));

        await Ui(() => { defaults.TaxRate = 21; company.CompanyName = "Renamed"; return true; });
        SettingsRestorePageViewModel restore = await Resolve<SettingsRestorePageViewModel>(app);
        await Ui(() => restore.Password = "secret-pass-1");
        await Answering(ask => ask.Kind == "file" ? file : null, () => restore.SelectBackupFileCommand.ExecuteAsync(null));
        Assert.True(restore.FileSelected && restore.BackupValid);
        Assert.True(restore.RestoreCommand.CanExecute(null));
        await Answering(ask => Accept(ask, Strings.DialogWarningRestoreFromBackupHeadline), () => restore.RestoreCommand.ExecuteAsync(null));

        Assert.Equal((7, "Filamentwerk Kiel"), (SettingsApp.Calculator_TaxRate, SettingsApp.Calculator_Export_CompanyName));
        SettingsApp.LoadSettings();
        Assert.Equal(7, (await Resolve<SettingsCalculatorDefaultsPageViewModel>(app)).TaxRate);

        SettingsApp.LoadDefaultSettings();
        app = await Start(folder);
        Assert.Equal((7, "Filamentwerk Kiel"), (SettingsApp.Calculator_TaxRate, SettingsApp.Calculator_Export_CompanyName));
        Assert.Equal("Filamentwerk Kiel", (await Resolve<SettingsCalculatorExportCompanyInfoPageViewModel>(app)).CompanyName);
    }

    /// <summary>A backup without a password keeps accented text as it is; a save dialog that is cancelled records no backup.</summary>
    [Fact]
    public async Task ABackupKeepsAccentedTextAndACancelledSaveRecordsNone()
    {
        MauiApp app = await Start(NewFolder());
        SettingsCalculatorExportCompanyInfoPageViewModel company = await Resolve<SettingsCalculatorExportCompanyInfoPageViewModel>(app);
        await Ui(() => company.CompanyName = "Müller Drucktechnik");
        SettingsBackupPageViewModel backup = await Resolve<SettingsBackupPageViewModel>(app);
        DateTime last = backup.LastBackup;
        await Answering(ask => null, () => backup.BackupCommand.ExecuteAsync(null));
        Assert.Equal(last, backup.LastBackup);

        await Answering(ask => ask.Kind == "save" ? string.Empty : null, () => backup.BackupCommand.ExecuteAsync(null));
        string file = Assert.Single(Directory.GetFiles(Path.Combine(MauiPlatform.DataFolder, "Documents", "Backups"), "*.json"));
        Assert.Contains("Müller Drucktechnik", await File.ReadAllTextAsync(file));
    }

    /// <summary>The calculations' export dialog with its company info and "add VAT id" on writes the company's VAT number
    /// into the PDF; so does the one calculation's export dialog (Pro) with the settings the first one stored.</summary>
    [Fact]
    public async Task TheExportedPdfHoldsTheCompanyVatNumber()
    {
        static string PdfText(string name)
        {
            using PdfSharp.Pdf.PdfDocument pdf = PdfSharp.Pdf.IO.PdfReader.Open(Path.Combine(MauiPlatform.DataFolder, "Documents", name), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
            return System.Text.Encoding.Latin1.GetString(pdf.Pages[0].Contents.CreateSingleContent().Stream.UnfilteredValue);
        }
        static string? AsPdf(Ask ask) => ask.Kind switch { "sheet" => Strings.AsPdf, "save" => string.Empty, _ => null };
        MauiApp app = await Start(NewFolder());
        ExportCalculationsModalPageViewModel export = await Resolve<ExportCalculationsModalPageViewModel>(app);
        await Ui(() =>
        {
            (export.CompanyName, export.CompanyVat, export.AddCompanyInfo, export.AddVatId) = ("Filamentwerk Kiel", "DE123456789", true, true);
            export.ApplyQueryAttributes(new Dictionary<string, object> { ["calculations"] = new[] { new Calculation3dEnhanced { Name = "Spare" } } });
            return true;
        });
        await Answering(AsPdf, () => export.SaveCommand.ExecuteAsync(null));
        Assert.Contains($"({Strings.CompanyVatNumber}: DE123456789)", PdfText($"{Strings.CalculationReport}.pdf"));

        ExportCalculationModalPageViewModel single = await Resolve<ExportCalculationModalPageViewModel>(app);
        await Ui(() =>
        {
            single.ApplyQueryAttributes(new Dictionary<string, object> { ["calculation"] = new Calculation3dEnhanced { Name = "Spare" } });
            single.Name = "Spare";
            return true;
        });
        await Answering(AsPdf, () => single.SaveCommand.ExecuteAsync(null));
        Assert.Contains($"({Strings.CompanyVatNumber}: DE123456789)", PdfText($"{Strings.CalculationReport}_Spare.pdf"));
    }

    /// <summary>The extended report page switched off in the export dialog is off when the dialog opens again.</summary>
    [Fact]
    public async Task TheExportDialogKeepsTheExtendedReportPageSwitchedOff()
    {
        MauiApp app = await Start(NewFolder());
        ExportCalculationsModalPageViewModel export = await Resolve<ExportCalculationsModalPageViewModel>(app);
        await Ui(() => export.AddExtendedCalcReportPage = false);

        Assert.False((await Resolve<ExportCalculationsModalPageViewModel>(app)).AddExtendedCalcReportPage);
    }

    /// <summary>The debugger page's log level decides what the log file gets at the next start: "include all" (3) and
    /// "include events" (2) write the loading page's information events and the events LogEvent files to
    /// <c>&lt;data&gt;/Logs</c>, "critical errors" (0) keeps them out.</summary>
    [Fact]
    public async Task TheLogLevelDecidesWhetherInformationEventsAreFiled()
    {
        string folder = NewFolder(), logs = Path.Combine(folder, "Logs");
        MauiApp app = await Start(folder);
        foreach ((int level, bool filed) in new[] { (3, true), (2, true), (0, false) })
        {
            SettingsDebuggerPageViewModel debugger = await Resolve<SettingsDebuggerPageViewModel>(app);
            await Ui(() => debugger.LogLevel = level);
            if (Directory.Exists(logs)) Directory.Delete(logs, true);
            app = await Start(folder);
            EventManager.Instance.LogEvent(new AppEvent { Message = $"An event at level {level}" });
            string log = Directory.Exists(logs) ? string.Concat(Directory.GetFiles(logs).Select(File.ReadAllText)) : "";
            Assert.Equal((filed, filed), (log.Contains("Database successfully initialized"), log.Contains($"An event at level {level}")));
        }
    }

    /// <summary>Clearing a data set on the clear page empties that list after the user confirms, and reports how many went.</summary>
    [Fact]
    public async Task AClearedDataSetIsGoneFromItsList()
    {
        MauiApp app = await Start(NewFolder());
        AppData.Printers = [new Printer3d { Model = "Clear me" }, new Printer3d { Model = "And me" }];
        SettingsCalculatorClearPageViewModel clear = await Resolve<SettingsCalculatorClearPageViewModel>(app);
        Assert.Equal(2, clear.Printers?.Count);

        await Answering(ask => Accept(ask, Strings.DialogResetHeadline), () => clear.ClearPrintersCommand.ExecuteAsync(null));

        Assert.Empty(clear.Printers!);
        string report = string.Format(Strings.DialogSettingsResetSuccessfullyFormatedContent, Strings.Printers, 2);
        lock (MauiPlatform.Log) Assert.Contains(MauiPlatform.Log, line => line.Contains(report));
    }

    /// <summary>Demo mode switched on and then off on the settings hub is saved; when the hub closes with it off, the shell
    /// goes back to the loading page (the app's rule for leaving demo mode).</summary>
    [Fact]
    public async Task SwitchingDemoModeOffSendsTheShellToTheLoadingPage()
    {
        MauiApp app = await Start(NewFolder());
        Shell shell = await Ui(() => (Shell)MauiPlatform.Window!.Page!);
        List<string> visited = [];
        shell.Navigating += (_, e) => { lock (visited) visited.Add(e.Target.Location.ToString()); };
        await Ui(() => shell.GoToAsync("//SettingsPage"));
        SettingsViewModel hub = await Resolve<SettingsViewModel>(app);
        await Ui(() => hub.DemoMode = true);
        Assert.True(SettingsApp.DemoMode_Enabled);
        await Ui(() => shell.GoToAsync("//AboutPage"));
        await Ui(() => shell.GoToAsync("//SettingsPage"));
        await Ui(() => hub.DemoMode = false);
        await Ui(() => shell.GoToAsync("//AboutPage"));

        bool Went() { lock (visited) return visited.SkipWhile(l => l != "//AboutPage").Skip(1).SkipWhile(l => l != "//AboutPage").Any(l => l.StartsWith("//LoadingPage")); }
        for (int i = 0; i < 100 && !Went(); i++) await Task.Delay(50);
        Assert.True(Went(), string.Join(" ", visited));
        Assert.False(SettingsApp.DemoMode_Enabled);
    }

    /// <summary>App tracking switched off on the privacy dialog and on the crash-and-analytics page stays off after saving,
    /// although the device (stand-in) grants tracking when asked.</summary>
    [Fact]
    public async Task TrackingSwitchedOffStaysOffAfterSaving()
    {
        MauiApp app = await Start(NewFolder());
        AdjustPrivacyModalPageViewModel dialog = await Resolve<AdjustPrivacyModalPageViewModel>(app);
        await Ui(() => dialog.AllowAppTracking = false);
        await dialog.SaveCommand.ExecuteAsync(null);
        SettingsCrashAndAnalyticsPageViewModel page = await Resolve<SettingsCrashAndAnalyticsPageViewModel>(app);
        await Ui(() => page.AllowAppTracking = false);
        await page.SaveCommand.ExecuteAsync(null);
        await Task.Delay(200);

        Assert.False(await Ui(() => dialog.AllowAppTracking || page.AllowAppTracking));
        Assert.False(SettingsApp.Privacy_AllowAppTracking);
    }

    /// <summary>An action that fails (a file that is no backup) logs its error; the event manager page shows it, and
    /// clearing empties the log.</summary>
    [Fact]
    public async Task TheEventLogShowsAnErrorAFailingActionLogged()
    {
        MauiApp app = await Start(NewFolder());
        string notABackup = Path.Combine(MauiPlatform.DataFolder, "notes.txt");
        await File.WriteAllTextAsync(notABackup, "this is no backup");
        SettingsRestorePageViewModel restore = await Resolve<SettingsRestorePageViewModel>(app);
        await Answering(ask => ask.Kind == "file" ? notABackup : null, () => restore.SelectBackupFileCommand.ExecuteAsync(null));
        Assert.False(restore.BackupValid);

        EventManagerPageViewModel events = await Resolve<EventManagerPageViewModel>(app);
        await Ui(() => true);
        Assert.Contains(events.Events, e => e is AppErrorEvent error && error.Exception is Newtonsoft.Json.JsonException);

        await Ui(() => { events.ClearErrorsCommand.Execute(null); return true; });
        await Ui(() => true);
        Assert.Empty(events.Events);
    }
}
