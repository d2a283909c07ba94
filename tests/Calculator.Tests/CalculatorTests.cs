using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.Views;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;

namespace App.Tests;

/// <summary>The calculator job: the calculator page's view model and its dialogs, driven by their own commands on the started app.</summary>
[Collection("App")]
public class CalculatorTests
{
    #region Start and dialogs
    /// <summary>
    /// Runs work on the dispatcher thread and hands back its result, so view model state is only
    /// touched there.
    /// </summary>
    static Task<T> Ui<T>(Func<T> work) => MauiPlatform.Dispatcher.InvokeAsync(work);
    /// <summary>
    /// Returns a dummy true so an action can go through the same result-carrying InvokeAsync as the
    /// other overloads.
    /// </summary>
    static Task Ui(Action work) => MauiPlatform.Dispatcher.InvokeAsync(() => { work(); return true; });
    /// <summary>Runs a command on the UI thread and waits for it to finish (as the page's button does).</summary>
    static Task Ui(Func<Task> work) => MauiPlatform.Dispatcher.InvokeAsync(work);

    /// <summary>Polls (on the UI thread) until <paramref name="probe"/> gives a value.</summary>
    static async Task<T> WaitFor<T>(Func<T?> probe, string what, int seconds = 30) where T : class
    {
        // The probe runs once before any delay, then every 100 ms until the deadline; the first
        // result that is a non-null T ends the wait.
        for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; await Task.Delay(100))
            if (await Ui(probe) is T found) return found;
        // The last 15 platform log lines go into the timeout message, so a failing wait shows
        // which alerts or navigations came instead.
        throw new TimeoutException($"{what} did not come; log:\n{string.Join("\n", MauiPlatform.Log.TakeLast(15))}");
    }

    /// <summary>The view model of the page the shell shows now, once it is a <typeparamref name="T"/>.</summary>
    static Task<T> Shown<T>() where T : class => WaitFor(() => Shell.Current?.CurrentPage?.BindingContext as T, typeof(T).Name);

    /// <summary>Starts the app as the start program does, over <paramref name="folder"/> (kept for a restart), and waits for the calculator.</summary>
    static async Task<MauiApp> StartAsync(string folder)
    {
        // The environment variable is process-wide and stays set after the test; each start over a
        // new folder overwrites it.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        MauiPlatform.Install(folder, typeof(PrintCostCalculator3d.App).Assembly);
        MauiApp app = MauiProgram.CreateMauiApp();
        MauiPlatform.Start(app);
        // The first run opens the welcome and then the initial-setup dialog over the calculator; each is closed with the
        // back button, as the host's `back` does.
        foreach (Type dialog in new[] { typeof(PrintCostCalculator3d.Views.Modals.WelcomeModalPage), typeof(PrintCostCalculator3d.Views.Modals.InitialSetupModalPage) })
        {
            // The match is on the exact page type, and the matched page is handed back so its own
            // back handling can be used.
            Page shown = await WaitFor(() => Shell.Current?.CurrentPage is Page p && p.GetType() == dialog ? p : null, dialog.Name);
            // SendBackButtonPressed returns false when the page does not handle the back button;
            // the modal is then popped directly. The awaited lambda uses the Func<Task> overload,
            // so the next dialog is looked for only after the pop has finished.
            await Ui(async () => { if (!shown.SendBackButtonPressed()) await Shell.Current.Navigation.PopModalAsync(); });
        }
        // The calculator becomes current only once both first-run dialogs are closed, so tests
        // start from a clean calculator page.
        await WaitFor(() => Shell.Current?.CurrentPage as CalculatorPage, nameof(CalculatorPage));
        return app;
    }

    /// <summary>
    /// Each call gives a new folder, so every start over it is a first run and opens the welcome
    /// and setup dialogs that StartAsync closes.
    /// </summary>
    static string NewFolder() => Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The machine rate spreads yearly maintenance over 1000 machine hours. For example, 500 per
    /// year gives 0.5 per hour and 1000 gives 1.0, the rates used in the expected totals below.
    /// </summary>
    static Printer3d Printer(string model, double watts, double maintenancePerYear) => new()
    {
        Model = model, PowerConsumption = watts, MaterialType = Material3dFamily.FDM,
        HourlyMachineRate = new() { MachineHours = 1000, PerYear = true, MaintenanceCosts = maintenancePerYear },
    };
    /// <summary>
    /// Each material comes in a 1 kg package, so its price per gram is pricePerKg / 1000. For
    /// example, PLA at 20 costs 0.02 per gram.
    /// </summary>
    static Material3d Material(string name, double pricePerKg) => new() { Name = name, UnitPrice = pricePerKg, PackageSize = 1, Unit = Unit.Kilogram, MaterialFamily = Material3dFamily.FDM };
    /// <summary>
    /// Weight is given in grams and print time in hours, matching the gram and hour factors in the
    /// expected totals.
    /// </summary>
    static File3d File(string name, double grams, double hours) => new() { Name = name, Weight = new(grams, Unit.Gram), PrintTime = hours };

    /// <summary>Adds a print job through NewPrintJobInfoModalPage, its shares through NewMaterialUsageModalPage.</summary>
    static async Task AddPrintJobAsync(CalculatorPageViewModel calculator, Printer3d printer, File3d file, int quantity, (Material3d Material, double Share)[] shares, Item3dUsage? item = null)
    {
        // The "printjob" argument makes NewItemCommand open the print job dialog; Shown then waits
        // until that dialog is current.
        await Ui(() => calculator.NewItemCommand.ExecuteAsync("printjob"));
        NewPrintJobInfoModalPageViewModel job = await Shown<NewPrintJobInfoModalPageViewModel>();
        // The pickers offer the dialog's loaded lists; pick from them once loaded (the load re-selects by Id).
        Printer3d offered = await WaitFor(() => job.Printers?.FirstOrDefault(p => p.Id == printer.Id), "the printer in the job dialog");
        // The printer is the instance from the dialog's loaded list, not the one passed in, so the
        // picker and the job point to the same object.
        await Ui(() => { job.Name = file.Name; job.Quantity = quantity; job.JobFile = file; job.JobPrinter = offered; });
        foreach ((Material3d material, double share) in shares)
        {
            // Each share opens its own usage dialog from the job dialog.
            await Ui(() => job.NewMaterialUsageCommand.ExecuteAsync(null));
            NewMaterialUsageModalPageViewModel usage = await Shown<NewMaterialUsageModalPageViewModel>();
            // The usage dialog's material list also loads asynchronously, so the material is
            // looked up by Id once that list is there.
            Material3d pick = await WaitFor(() => usage.AvailableMaterials?.FirstOrDefault(m => m.Id == material.Id), "the material in the usage dialog");
            await Ui(() => { usage.Material = pick; usage.PercentageUsage = share; });
            await Ui(() => usage.SaveCommand.ExecuteAsync(null));
            // The job dialog must be current again before the next share, or the next
            // NewMaterialUsageCommand would run while the usage dialog is still open.
            await Shown<NewPrintJobInfoModalPageViewModel>();
        }
        // The item usage reaches the dialog through the "item-usage" query key, the way a select
        // dialog hands back its pick.
        if (item is not null) await Ui(() => job.ApplyQueryAttributes(new Dictionary<string, object> { { "item-usage", item } }));
        // A null list counts as zero. The job counts as added only when the count rises after
        // Save, which also waits out the asynchronous save.
        int before = calculator.CalculationFiles?.Count ?? 0;
        await Ui(() => job.SaveCommand.ExecuteAsync(null));
        await WaitFor(() => calculator.CalculationFiles?.Count > before ? calculator : null, "the print job on the calculator");
    }
    #endregion

    /// <summary>
    /// Inputs, two print jobs (two printers, shared materials, an item), a workstep, an item and a customer; Calculate opens the
    /// result dialog with the totals the formulas give (tax skipped: Lite), and the calculation is saved and listed.
    /// </summary>
    [Fact]
    public async Task Calculate_ShowsTheFormulaTotals_AndSavesTheCalculation()
    {
        MauiApp app = await StartAsync(NewFolder());
        CalculatorPageViewModel calculator = await Shown<CalculatorPageViewModel>();
        Printer3d printerA = Printer("A1", 200, 500), printerB = Printer("B2", 100, 1000);
        Material3d pla = Material("PLA", 20), petg = Material("PETG", 30);
        File3d part = File("Part", 100, 2), cover = File("Cover", 50, 1);
        Item3d magnet = new() { Name = "Magnet", PackagePrice = 10, PackageSize = 100 };
        Workstep sanding = new() { Name = "Sanding", Price = 5, CalculationType = CalculationType.Price };
        Customer3d customer = new() { Name = "Ada", LastName = "Lovelace" };
        // The records are stored first so they get their Ids. The AppData lists are then reloaded
        // from the database, so the dialogs' pickers can find the records by Id.
        foreach (Printer3d printer in new[] { printerA, printerB }) await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
        foreach (Material3d m in new[] { pla, petg }) await DatabaseHandler.Instance.SetMaterialWithChildrenAsync(m);
        foreach (File3d file in new[] { part, cover }) await DatabaseHandler.Instance.SetFileWithChildrenAsync(file);
        // The app's lists, as its loading does after the start (the dialogs offer these).
        AppData.Printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();
        await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(customer);
        AppData.Materials = await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync();
        AppData.Customers = await DatabaseHandler.Instance.GetCustomersWithChildrenAsync();

        await Ui(() =>
        {
            calculator.ProjectName = "Bracket";
            // Energy is charged at 0.30 at half power, and the handling fee of 2 is charged once
            // per calculation rather than per file.
            calculator.ApplyEnergyCosts = true;
            calculator.EnergyPrice = 0.30;
            calculator.PowerLevel = 50;
            calculator.ApplyTaxes = true;
            calculator.TaxRate = 19;
            calculator.HandlingFee = 2;
            calculator.ApplyHandlingFeePerFile = false;
            calculator.ApplyEnhancedMarginSettings = false;
        });
        // The queued answer is read by the input prompt that the command opens, so it must be
        // queued before the command runs. Here 30 becomes the margin and 10 the fail rate.
        MauiPlatform.Answers.Enqueue("30");
        await Ui(() => calculator.InputMarginCommand.ExecuteAsync(null));
        MauiPlatform.Answers.Enqueue("10");
        await Ui(() => calculator.InputFailRateCommand.ExecuteAsync(null));
        Assert.Equal((30.0, 10.0), (calculator.Margin, calculator.FailRate));

        // The first job is a 100 g, 2 h part on printer A, split 0.6 PLA and 0.4 PETG, with 2
        // magnets. The second is a 50 g, 1 h cover made twice on printer B, all in PETG.
        await AddPrintJobAsync(calculator, printerA, part, 1, [(pla, 0.6), (petg, 0.4)], new Item3dUsage { Item = magnet, Quantity = 2 });
        await AddPrintJobAsync(calculator, printerB, cover, 2, [(petg, 1.0)]);
        // The select dialogs hand their pick back under these keys; the calculator asks for the quantity.
        MauiPlatform.Answers.Enqueue("2");
        // The queued "2" answers the workstep quantity the calculator asks for when the workstep
        // arrives.
        await Ui(() => calculator.ApplyQueryAttributes(new Dictionary<string, object> { { "workstep", sanding } }));
        await WaitFor(() => calculator.CalculationWorksteps?.Count == 1 ? calculator : null, "the workstep");
        // The queued "3" answers the item quantity; the customer arrives in the same call under
        // its own key.
        MauiPlatform.Answers.Enqueue("3");
        await Ui(() => calculator.ApplyQueryAttributes(new Dictionary<string, object> { { "item", magnet }, { "customer", customer } }));
        await WaitFor(() => calculator.CalculationItems?.Count == 1 ? calculator : null, "the item");

        await Ui(() => calculator.CalculateCommand.ExecuteAsync(null));
        CalculationResultModalPageViewModel result = await Shown<CalculationResultModalPageViewModel>();

        // A 10 % fail rate multiplies material, machine and energy costs by 1.1.
        double fail = 1.1;
        // The material cost is 100·0.6·0.02 = 1.2, plus 100·0.4·0.03 = 1.2, plus 50·0.03·2 = 3.0,
        // which gives 5.4 · 1.1 = 5.94.
        double material = (100 * 0.6 * 0.02 + 100 * 0.4 * 0.03 + 50 * 0.03 * 2) * fail;
        // The machine cost is 2 h at 0.5 on A plus 1 h × 2 at 1.0 on B, which gives 3 · 1.1 = 3.3.
        double machine = (2 * 0.5 + 2 * 1.0) * fail;
        // The energy cost is 0.2 kW · 0.5 · 2 h · 0.30 = 0.06 on A, plus 0.1 kW · 0.5 · 2 h · 0.30
        // = 0.03 on B, which gives 0.09 · 1.1 = 0.099.
        double energy = (0.2 * 0.5 * 2 * 0.30 + 0.1 * 0.5 * 2 * 0.30) * fail;
        // A magnet costs 10 / 100 = 0.1, so the 2 in the job and the 3 on the calculator come to
        // 0.5. The sanding workstep costs 2 · 5 = 10, and the fee of 2 is charged once.
        double items = 2 * 0.1 + 3 * 0.1, worksteps = 2 * 5, fee = 2;
        double net = material + machine + energy + items + worksteps + fee;
        // The net is 5.94 + 3.3 + 0.099 + 0.5 + 10 + 2 = 21.839, and the 30 % margin gives
        // 28.3907. Tax is not included because the Lite version skips it.
        double total = net * 1.3;
        await Ui(() =>
        {
            Assert.True(calculator.IsLightVersion);
            Assert.Equal(total, result.Price, 6);
            Assert.Equal(0, result.TotalTax);
            Assert.Equal(material, result.TotalMaterialCosts, 6);
            Assert.Equal(machine + energy, result.TotalMachineCosts, 6);
            Assert.Equal(worksteps, result.TotalWorkstepCosts, 6);
            Assert.Equal(net * 0.3, result.TotalMargin, 6);
            // The cost breakdown must add back up to the price within six decimal places.
            Assert.Equal(result.Price, result.TotalMaterialCosts + result.TotalMachineCosts + result.TotalWorkstepCosts + result.TotalItemCosts
                + result.TotalCustomAdditionsCosts + result.TotalRatesCosts, 6);
            Assert.Equal("Lovelace", result.Calculation?.Customer?.LastName);
        });

        // Calculate also stores the calculation under the project name, with one print info for
        // each job.
        Calculation3dEnhanced saved = Assert.Single(await DatabaseHandler.Instance.GetEnhancedCalculationsWithChildrenAsync(), c => c.Name == "Bracket");
        Assert.Equal(2, saved.PrintInfos.Count);
        // The list view model reads the stored calculations only when it refreshes, so the new
        // calculation and its total appear only after RefreshCommand.
        CalculationsPageViewModel list = app.Services.GetRequiredService<CalculationsPageViewModel>();
        await Ui(() => list.RefreshCommand.ExecuteAsync(null));
        Assert.Contains(list.Calculations ?? [], c => c.Name == "Bracket" && Math.Abs(c.TotalCosts - total) < 1e-6);
    }

    /// <summary>A print job whose material shares don't add up to the whole gets the app's message and is not added.</summary>
    [Fact]
    public async Task PrintJob_WithSharesBelowTheWhole_GetsTheOverflowMessage_AndIsNotAdded()
    {
        MauiApp app = await StartAsync(NewFolder());
        CalculatorPageViewModel calculator = await Shown<CalculatorPageViewModel>();
        Printer3d printer = Printer("A1", 200, 500);
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
        await Ui(() => calculator.NewItemCommand.ExecuteAsync("printjob"));
        NewPrintJobInfoModalPageViewModel job = await Shown<NewPrintJobInfoModalPageViewModel>();
        await Ui(() =>
        {
            job.Name = "Part";
            job.JobFile = File("Part", 100, 2);
            job.JobPrinter = printer;
            // A single 0.5 share is handed in through the "material-usage" key, skipping the usage
            // dialog, so the shares total half of the whole.
            job.ApplyQueryAttributes(new Dictionary<string, object> { { "material-usage", new Material3dUsage { Material = Material("PLA", 20), PercentageValue = 0.5 } } });
        });
        int before = calculator.CalculationFiles?.Count ?? 0;
        // The queued "OK" dismisses the overflow alert that Save raises.
        MauiPlatform.Answers.Enqueue("OK");
        await Ui(() => job.SaveCommand.ExecuteAsync(null));
        // The alert is found through the platform log, which records its headline and the shares
        // as 50 %.
        Assert.Contains(MauiPlatform.Log, l => l.StartsWith($"alert: {Strings.DialogPercentageValueOverflowHeadline}") && l.Contains("50"));
        // The job dialog is still the current page, as the same instance, so Save did not close
        // it.
        Assert.Same(job, await Shown<NewPrintJobInfoModalPageViewModel>());
        Assert.Equal(before, calculator.CalculationFiles?.Count ?? 0);
    }

    /// <summary>A print job opened for edit (the row's Edit) totals its shares as the whole, not flagged as overflow; a quantity
    /// of zero disables the dialog's Save button; removing its material usages updates the total, and with none left Save is
    /// disabled.</summary>
    [Fact]
    public async Task PrintJob_OpenedForEdit_FollowsRemovedShares()
    {
        await StartAsync(NewFolder());
        CalculatorPageViewModel calculator = await Shown<CalculatorPageViewModel>();
        Printer3d printer = Printer("A1", 200, 500);
        Material3d pla = Material("PLA", 20), petg = Material("PETG", 30);
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
        foreach (Material3d m in new[] { pla, petg }) await DatabaseHandler.Instance.SetMaterialWithChildrenAsync(m);
        AppData.Printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();
        AppData.Materials = await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync();
        await AddPrintJobAsync(calculator, printer, File("Part", 100, 2), 1, [(pla, 0.6), (petg, 0.4)]);

        await Ui(() => calculator.EditItemCommand.ExecuteAsync(calculator.CalculationFiles![0]));
        NewPrintJobInfoModalPageViewModel job = await WaitFor(() => Shell.Current?.CurrentPage?.BindingContext is NewPrintJobInfoModalPageViewModel { IsEdit: true } j ? j : null, "the job dialog for edit");
        // The button bound to the dialog's SaveCommand is taken from the visual tree, so its
        // IsEnabled shows what the user would see.
        Button save = await Ui(() => Shell.Current.CurrentPage.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Command == job.SaveCommand));
        // Rounding to nine places absorbs floating-point error in the sum 0.6 + 0.4.
        Assert.Equal((1.0, false, true), await Ui(() => (Math.Round(job.TotalPercentage, 9), job.PercentageOverflow, save.IsEnabled)));
        await Ui(() => job.Quantity = 0);
        Assert.False(await Ui(() => save.IsEnabled));
        await Ui(() => job.Quantity = 1);

        // The wait for 0.4 shows that the first entry removed was the 0.6 share.
        await Ui(() => job.DeleteItemFromListCommand.Execute(job.JobMaterials[0]));
        await WaitFor(() => Math.Round(job.TotalPercentage, 9) == 0.4 ? job : null, "the total of the share left");
        await Ui(() => job.DeleteItemFromListCommand.Execute(job.JobMaterials[0]));
        await WaitFor(() => job.TotalPercentage == 0 ? job : null, "the total with no share left");
        Assert.False(await Ui(() => save.IsEnabled));
    }

    /// <summary>Shares of 0.7, 0.2 and 0.1 make the whole (the job is added); with the margin and handling-fee switches off the price leaves both out.</summary>
    [Fact]
    public async Task SharesOfTheWhole_AreTaken_AndSwitchedOffMarginAndFee_AreLeftOut()
    {
        await StartAsync(NewFolder());
        CalculatorPageViewModel calculator = await Shown<CalculatorPageViewModel>();
        Printer3d printer = Printer("A1", 200, 500);
        Material3d pla = Material("PLA", 20), petg = Material("PETG", 30);
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
        foreach (Material3d m in new[] { pla, petg }) await DatabaseHandler.Instance.SetMaterialWithChildrenAsync(m);
        AppData.Printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();
        AppData.Materials = await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync();
        // A fail rate of 0 removes the 1.1 factor. The margin and fee are given values but
        // switched off, so only their switches can keep them out of the price.
        await Ui(() => { calculator.FailRate = 0; calculator.Margin = 30; calculator.HandlingFee = 5; calculator.ApplyMargin = false; calculator.ApplyHandlingFee = false; });

        await AddPrintJobAsync(calculator, printer, File("Part", 100, 2), 1, [(pla, 0.7), (petg, 0.2), (pla, 0.1)]);
        await Ui(() => calculator.CalculateCommand.ExecuteAsync(null));
        CalculationResultModalPageViewModel result = await Shown<CalculationResultModalPageViewModel>();
        // PLA shares of 0.7 and 0.1 make 80 g at 0.02 = 1.6, PETG is 20 g at 0.03 = 0.6, and 2 h
        // at 0.5 is 1.0, for a price of 3.2.
        Assert.Equal((100 * 0.8 * 0.02 + 100 * 0.2 * 0.03) + 2 * 0.5, result.Price, 6);
    }

    /// <summary>The inputs saved as a profile (name asked) come back when the profile is loaded (confirmed).</summary>
    [Fact]
    public async Task Profile_SavedAndLoaded_RestoresTheInputs()
    {
        MauiApp app = await StartAsync(NewFolder());
        CalculatorPageViewModel calculator = await Shown<CalculatorPageViewModel>();
        await Ui(() => { calculator.Margin = 42; calculator.FailRate = 7; calculator.EnergyPrice = 0.41; calculator.HandlingFee = 3; });
        // The queued name answers the prompt for the profile name.
        MauiPlatform.Answers.Enqueue("Workshop");
        await Ui(() => calculator.SaveAsCalculationProfileCommand.ExecuteAsync(null));
        Calculation3dProfile profile = Assert.Single(await DatabaseHandler.Instance.GetCalculationProfilesWithChildrenAsync(), p => p.Name == "Workshop");
        Assert.Equal((42.0, 7.0, 0.41, 3.0), (profile.MarginRate, profile.FailRate, profile.EnergyCostsPerkWh, profile.HandlingsFee));

        await Ui(() => { calculator.Margin = 10; calculator.FailRate = 1; calculator.HandlingFee = 0; });
        // The queued Strings.Load confirms the question asked before the profile overwrites the
        // inputs.
        MauiPlatform.Answers.Enqueue(Strings.Load);
        await Ui(() => calculator.LoadFromCalculationProfileCommand.ExecuteAsync(profile));
        Assert.Equal((42.0, 7.0, 3.0), (calculator.Margin, calculator.FailRate, calculator.HandlingFee));
    }

    /// <summary>
    /// The saved calculations: the list exports as PDF and Excel files holding the figures, one calculation's export is Pro-only
    /// (the app's message in Lite), and a deleted selection leaves the list.
    /// </summary>
    [Fact]
    public async Task SavedCalculations_ExportAsPdfAndExcel_SingleExportIsPro_AndDeleteSelection()
    {
        MauiApp app = await StartAsync(NewFolder());
        Calculation3dEnhanced bracket = new()
        {
            Name = "Bracket",
            PrintInfos = [new() { Name = "Part", Printer = Printer("A1", 200, 500), FileUsage = new() { File = File("Part", 100, 2) },
                Materials = [new() { Material = Material("PLA", 20), PercentageValue = 1 }] }],
            Rates = [new() { Attribute = "Margin", Type = CalculationAttributeType.RevenueMargin, Value = 50, IsPercentageValue = true }],
        };
        // CalculateCosts fills TotalCosts before storing, so the list's total and the Excel cell
        // can be compared with it.
        bracket.CalculateCosts();
        await DatabaseHandler.Instance.SetEnhancedCalculationWithChildrenAsync(bracket);
        // The empty "Spare" calculation stays in the list and shows that the delete removes only
        // the selection.
        await DatabaseHandler.Instance.SetEnhancedCalculationWithChildrenAsync(new() { Name = "Spare" });
        CalculationsPageViewModel list = app.Services.GetRequiredService<CalculationsPageViewModel>();
        await Ui(() => list.RefreshCommand.ExecuteAsync(null));
        Calculation3dEnhanced shown = Assert.Single(list.Calculations ?? [], c => c.Name == "Bracket");

        // A single calculation is Pro-only in Lite; the queued "OK" dismisses the message, and the
        // log then shows it.
        MauiPlatform.Answers.Enqueue("OK");
        await Ui(() => list.ExportItemCommand.ExecuteAsync(shown));
        Assert.Contains(MauiPlatform.Log, l => l.Contains(Strings.FeatureOnlyAvailableInProVersionDots));

        // The page's export button hands over its selection (the list's selected items).
        await Ui(() => list.SelectedCalculations = [shown]);
        // The list's TotalCosts follows its selection, which here is Bracket alone.
        Assert.Equal(bracket.TotalCosts, list.TotalCosts, 6);
        await Ui(() => list.ExportItemCommand.ExecuteAsync(list.SelectedCalculations));
        ExportCalculationsModalPageViewModel export = await Shown<ExportCalculationsModalPageViewModel>();
        string documents = Path.Combine(FileSystem.Current.AppDataDirectory, "Documents");
        foreach (string kind in new[] { Strings.AsPdf, Strings.AsExcel })
        {
            // Each export asks two questions: first the format on the sheet, then the save
            // location, which the empty answer accepts.
            MauiPlatform.Answers.Enqueue(kind);
            MauiPlatform.Answers.Enqueue("");
            await Ui(() => export.SaveCommand.ExecuteAsync(null));
        }
        // The PDF is checked only for its "%PDF" header.
        byte[] pdf = System.IO.File.ReadAllBytes(Path.Combine(documents, $"{Strings.CalculationReport}.pdf"));
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        using (ClosedXML.Excel.XLWorkbook book = new(Path.Combine(documents, $"{Strings.CalculationReport}.xlsx")))
        {
            ClosedXML.Excel.IXLWorksheet sheet = book.Worksheet(1);
            Assert.Equal("Bracket", sheet.Cell(2, 1).GetString());
            // Row 2, column 13 holds the calculation's total cost.
            Assert.Equal(bracket.TotalCosts, sheet.Cell(2, 13).GetDouble(), 6);
        }

        // The queued Strings.Delete confirms the deletion question.
        MauiPlatform.Answers.Enqueue(Strings.Delete);
        await Ui(() => list.DeleteSelectionCommand.ExecuteAsync(null));
        Assert.DoesNotContain(list.Calculations ?? [], c => c.Name == "Bracket");
        Assert.Contains(list.Calculations ?? [], c => c.Name == "Spare");
    }
}
