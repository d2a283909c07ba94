using System.Globalization;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.Views;
using PrintCostCalculator3d.Views.Modals;
using Syncfusion.Maui.Inputs;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;

using static App.Tests.TestApp;

namespace App.Tests;

/// <summary>The data pages: list pages and their New* dialogs, saving through the domain's DatabaseHandler.</summary>
[Collection("App")]
public class DataPagesTests
{
    /// <summary>Makes the app's container over <paramref name="folder"/> and opens the database there, as LoadingPage does.</summary>
    static async Task<MauiApp> OpenAppAsync(string folder)
    {
        MauiPlatform.Install(folder, typeof(PrintCostCalculator3d.App).Assembly);
        MauiApp app = MauiProgram.CreateMauiApp();
        await MauiPlatform.Dispatcher.InvokeAsync(() => app.Services.GetRequiredService<IApplication>());
        // The app keeps its database under the user's local data folder (SettingsStaticDefault.DatabasePath), which the platform puts in the data folder.
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsStaticDefault.DatabasePath)!);
        DatabaseHandler.Instance = new(SettingsStaticDefault.DatabasePath);
        return app;
    }

    /// <summary>DeleteItem (the lists' swipe and menu "Delete"): in demo mode only the app's "not available" alert; otherwise
    /// after the user confirms, the entry is flagged deleted and no longer listed.</summary>
    [Fact]
    public async Task DeleteIsBlockedInDemoModeAndOtherwiseRemovesTheEntryAfterConfirming()
    {
        MauiApp app = await OpenAppAsync(NewFolder());
        MauiPlatform.Start(app);
        Material3d material = new() { Name = "Spare ASA", UnitPrice = 30 };
        await DatabaseHandler.Instance.SetMaterialAsync(material);
        MaterialsPageViewModel page = await Resolve<MaterialsPageViewModel>(app);

        await MauiPlatform.Dispatcher.InvokeAsync(() => page.IsDemoModeOn = true);
        MauiPlatform.Answers.Enqueue(Strings.Delete);
        await page.DeleteItemCommand.ExecuteAsync(material);
        Assert.Contains(MauiPlatform.Log, l => l.StartsWith($"alert: {Strings.DialogActionNotAvailableInDemoModeHeadline}"));
        Assert.Contains(await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync(), m => m.Name == "Spare ASA");

        MauiPlatform.Answers.Clear();
        await MauiPlatform.Dispatcher.InvokeAsync(() => page.IsDemoModeOn = false);
        MauiPlatform.Answers.Enqueue(Strings.Delete);
        await page.DeleteItemCommand.ExecuteAsync(material);
        Assert.DoesNotContain(await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync(), m => m.Name == "Spare ASA");
        await page.RefreshCommand.ExecuteAsync(null);
        Assert.DoesNotContain(page.Materials!, m => m.Name == "Spare ASA");
    }

    /// <summary>A new material is saved, listed and there after a restart; opened by its page's EditItem (as the row's Edit
    /// does), the dialog picks its manufacturer and shows the price per gram of its package size, and a changed price is
    /// saved with the manufacturer kept.</summary>
    [Fact]
    public async Task NewMaterialIsSavedListedAndKeepsItsManufacturerOverAnEdit()
    {
        string folder = NewFolder();
        MauiApp app = await OpenAppAsync(folder);
        Manufacturer orbit = new() { Name = "Orbit Labs" };
        await DatabaseHandler.Instance.SetManufacturerWithChildrenAsync(orbit);
        NewMaterialModalPageViewModel dialog = await Resolve<NewMaterialModalPageViewModel>(app);
        await MauiPlatform.Dispatcher.InvokeAsync(() => { dialog.Name = "Test PETG"; dialog.Price = 25; dialog.PackageSize = 1000; dialog.Density = 1.27; dialog.SelectedManufacturer = orbit; return true; });
        Assert.True(dialog.SaveCommand.CanExecute(null));
        await dialog.SaveCommand.ExecuteAsync(null);

        MaterialsPageViewModel page = await Resolve<MaterialsPageViewModel>(app);
        await page.RefreshCommand.ExecuteAsync(null);
        Assert.Contains(page.Materials!, m => m.Name == "Test PETG" && m.UnitPrice == 25);

        // A restart over the same data folder: a new container, the database opened again.
        app = await OpenAppAsync(folder);
        page = await Resolve<MaterialsPageViewModel>(app);
        await page.RefreshCommand.ExecuteAsync(null);
        Assert.Contains(page.Materials!, m => m.Name == "Test PETG" && m.Density == 1.27 && m.Manufacturer?.Name == "Orbit Labs");
        Assert.StartsWith(folder, DatabaseHandler.Instance.DbConnection.DatabasePath);

        app = await Start(folder);
        page = await Resolve<MaterialsPageViewModel>(app);
        Material3d stored = Assert.Single(await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync());
        await Ui(() => { page.EditItemCommand.Execute(stored); return true; });
        NewMaterialModalPageViewModel? edit = null;
        await WaitFor(() => (edit = Shell.Current.CurrentPage?.BindingContext as NewMaterialModalPageViewModel) is not null, "the material dialog");
        await Task.Delay(500);
        Assert.Equal(("Orbit Labs", 0.025), await Ui(() => (edit!.SelectedManufacturer?.Name, edit.PricePerGramm)));
        await Ui(() => edit!.Price = 28);
        await edit!.SaveCommand.ExecuteAsync(null);

        app = await OpenAppAsync(folder);
        Material3d kept = Assert.Single(await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync());
        Assert.Equal((28, "Orbit Labs"), (kept.UnitPrice, kept.Manufacturer?.Name));
    }

    /// <summary>A material opened by its row's Edit keeps its type (not the first of its family) once the dialog has loaded,
    /// and its unit (kilograms) after the colour picker was opened and closed over the dialog; Save stores both.</summary>
    [Fact]
    public async Task AnEditedMaterialKeepsItsTypeAndUnitOverTheColourPicker()
    {
        string folder = NewFolder();
        await OpenAppAsync(folder);
        Material3dType pla = new(Guid.NewGuid(), Material3dFamily.FDM, "PLA"), petg = new(Guid.NewGuid(), Material3dFamily.FDM, "PETG");
        await DatabaseHandler.Instance.SetMaterialTypesWithChildrenAsync([pla, petg], true);
        await DatabaseHandler.Instance.SetMaterialWithChildrenAsync(new() { Name = "Tough PETG", UnitPrice = 25, PackageSize = 1, Density = 1.27, Unit = Unit.Kilogram, MaterialFamily = Material3dFamily.FDM, TypeOfMaterial = petg });
        MauiApp app = await Start(folder);
        // The loading page may still redirect (go back) just after the start; the dialog opened below must not be closed by it.
        await Task.Delay(1000);
        MaterialsPageViewModel page = await Resolve<MaterialsPageViewModel>(app);
        Material3d stored = Assert.Single(await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync());
        await Ui(() => { page.EditItemCommand.Execute(stored); return true; });
        NewMaterialModalPageViewModel? edit = null;
        await WaitFor(() => (edit = Shell.Current.CurrentPage?.BindingContext as NewMaterialModalPageViewModel) is not null, "the material dialog");
        await Task.Delay(500);
        Assert.Equal(("PETG", Unit.Kilogram), await Ui(() => (edit!.TypeOfMaterial?.Material, edit.Unit)));

        await Ui(() => edit!.SelectColorCommand.ExecuteAsync(null));
        await WaitFor(() => Shell.Current.CurrentPage is SelectColorModalPage, "the colour picker");
        await Ui(() => Shell.Current.Navigation.PopModalAsync());
        await WaitFor(() => Shell.Current.CurrentPage?.BindingContext == edit, "the material dialog again");
        await Task.Delay(500);
        Assert.Equal(("PETG", Unit.Kilogram), await Ui(() => (edit!.TypeOfMaterial?.Material, edit.Unit)));
        await edit!.SaveCommand.ExecuteAsync(null);

        await OpenAppAsync(folder);
        Material3d kept = Assert.Single(await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync());
        Assert.Equal(("PETG", Unit.Kilogram), (kept.TypeOfMaterial?.Material, kept.Unit));
    }

    /// <summary>A printer opened by its row's Edit keeps its manufacturer (not the first) when a machine rate is added through
    /// the dialog's new-rate button; Save stores the printer with its own manufacturer and the new rate.</summary>
    [Fact]
    public async Task AnEditedPrinterKeepsItsManufacturerOverANewMachineRate()
    {
        string folder = NewFolder();
        await OpenAppAsync(folder);
        Manufacturer acme = new() { Id = Guid.NewGuid(), Name = "Acme" }, orbit = new() { Id = Guid.NewGuid(), Name = "Orbit Labs" };
        await DatabaseHandler.Instance.SetManufacturerWithChildrenAsync(acme);
        await DatabaseHandler.Instance.SetManufacturerWithChildrenAsync(orbit);
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(new() { Id = Guid.NewGuid(), Model = "Z9", Manufacturer = orbit, Price = 300, PowerConsumption = 100 });
        MauiApp app = await Start(folder);
        // The loading page may still redirect (go back) just after the start; the dialog opened below must not be closed by it.
        await Task.Delay(1000);
        PrinterPageViewModel page = await Resolve<PrinterPageViewModel>(app);
        Printer3d stored = Assert.Single(await DatabaseHandler.Instance.GetPrintersWithChildrenAsync());
        await Ui(() => { page.EditItemCommand.Execute(stored); return true; });
        NewPrinterModalPageViewModel? edit = null;
        await WaitFor(() => (edit = Shell.Current.CurrentPage?.BindingContext as NewPrinterModalPageViewModel) is not null, "the printer dialog");
        await Task.Delay(500);
        await Ui(() => edit!.NewMachineHourRateCommand.ExecuteAsync(null));
        NewHourlyMachineModalPageViewModel? rate = null;
        await WaitFor(() => (rate = Shell.Current.CurrentPage?.BindingContext as NewHourlyMachineModalPageViewModel) is not null, "the hourly-rate dialog");
        await Ui(() => { rate!.Name = "Shop"; rate.ReplacementCosts = 1000; rate.MachineHours = 500; return true; });
        await Ui(() => rate!.SaveCommand.ExecuteAsync(null));
        await WaitFor(() => Shell.Current.CurrentPage?.BindingContext == edit, "the printer dialog again");
        await Task.Delay(500);
        Assert.Equal(("Orbit Labs", "Shop"), await Ui(() => (edit!.SelectedManufacturer?.Name, edit.SelectedHourlyMachineRate?.Name)));
        await edit!.SaveCommand.ExecuteAsync(null);

        await OpenAppAsync(folder);
        Printer3d kept = Assert.Single(await DatabaseHandler.Instance.GetPrintersWithChildrenAsync());
        Assert.Equal(("Orbit Labs", "Shop"), (kept.Manufacturer?.Name, kept.HourlyMachineRate?.Name));
    }

    /// <summary>Items (behind the Pro overlay in Lite): the dialog's manufacturer box gives Save its pick, and an
    /// edit of the stored item (handed over under "item", as EditItem does) is kept over a restart.</summary>
    [Fact]
    public async Task ItemKeepsItsManufacturerAndAnEditAfterARestart()
    {
        string folder = NewFolder();
        MauiApp app = await OpenAppAsync(folder);
        Manufacturer acme = new() { Name = "Acme" };
        await DatabaseHandler.Instance.SetManufacturerWithChildrenAsync(acme);
        NewItemModalPage view = await Resolve<NewItemModalPage>(app);
        NewItemModalPageViewModel dialog = (NewItemModalPageViewModel)view.BindingContext;
        await Ui(() => { view.GetVisualTreeDescendants().OfType<SfAutocomplete>().Single().SelectedItem = acme; dialog.Name = "Magnet"; dialog.Price = 10; return true; });
        await dialog.SaveCommand.ExecuteAsync(null);

        app = await OpenAppAsync(folder);
        Item3d item = Assert.Single(await DatabaseHandler.Instance.GetItemsWithChildrenAsync());
        dialog = await Resolve<NewItemModalPageViewModel>(app);
        await Ui(() => { dialog.ApplyQueryAttributes(new Dictionary<string, object> { ["item"] = item }); dialog.Name = "Magnet 10 mm"; return true; });
        await dialog.SaveCommand.ExecuteAsync(null);

        app = await OpenAppAsync(folder);
        ItemsPageViewModel page = await Resolve<ItemsPageViewModel>(app);
        await page.RefreshCommand.ExecuteAsync(null);
        Assert.Equal(("Magnet 10 mm", "Acme"), (Assert.Single(page.Items!).Name, page.Items![0].Manufacturer?.Name));
    }

    /// <summary>Customers and hourly rates (behind the Pro overlay in Lite): an edit of a stored one is kept over a restart
    /// (the rate opened by its page's EditItem, as the row's Edit does, with the printer list the app has loaded); the
    /// salutations are plain English.</summary>
    [Fact]
    public async Task CustomerAndHourlyRateEditsAreKeptAfterARestart()
    {
        string folder = NewFolder();
        MauiApp app = await OpenAppAsync(folder);
        await DatabaseHandler.Instance.SetCustomerAsync(new() { Name = "Jonas" });
        Printer3d printer = new() { Model = "B2", Price = 900 };
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(new() { Model = "A1", Price = 500 });
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
        await DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(new() { Name = "Workshop", ReplacementCosts = 1000, MachineHours = 50, PrinterId = printer.Id });
        app = await Start(folder);
        NewCustomerModalPageViewModel customer = await Resolve<NewCustomerModalPageViewModel>(app);
        MachineHourRatesPageViewModel rates = await Resolve<MachineHourRatesPageViewModel>(app);
        Customer3d storedCustomer = Assert.Single(await DatabaseHandler.Instance.GetCustomersWithChildrenAsync());
        HourlyMachineRate storedRate = Assert.Single(await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync());
        Assert.Equal(["Mrs", "Mr", "Mx"], customer.Salutations);
        await Ui(() =>
        {
            customer.ApplyQueryAttributes(new Dictionary<string, object> { ["customer"] = storedCustomer });
            customer.Salutation = "Mr";
            customer.LastName = "Weber";
            rates.EditItemCommand.Execute(storedRate);
            return true;
        });
        NewHourlyMachineModalPageViewModel? rate = null;
        await WaitFor(() => (rate = Shell.Current.CurrentPage?.BindingContext as NewHourlyMachineModalPageViewModel) is not null, "the hourly-rate dialog");
        await Task.Delay(500);
        Assert.Equal(("Workshop", 1000, "B2"), await Ui(() => (rate!.Name, rate.ReplacementCosts, rate.Printer?.Model)));
        await Ui(() => rate!.MachineHours = 80);
        await customer.SaveCommand.ExecuteAsync(null);
        await rate!.SaveCommand.ExecuteAsync(null);

        app = await OpenAppAsync(folder);
        Customer3d kept = Assert.Single(await DatabaseHandler.Instance.GetCustomersWithChildrenAsync());
        Assert.Equal(("Mr", "Jonas", "Weber"), (kept.Salutation, kept.Name, kept.LastName));
        HourlyMachineRate keptRate = Assert.Single(await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync());
        Assert.Equal(("Workshop", 1000, 80), (keptRate.Name, keptRate.ReplacementCosts, keptRate.MachineHours));
    }

    /// <summary>EditItem with a workstep category opens the category's own dialog, in edit mode with its name.</summary>
    [Fact]
    public async Task EditItemOpensAWorkstepCategoryInItsOwnDialog()
    {
        MauiApp app = await Start(NewFolder());
        WorkstepPageViewModel page = await Resolve<WorkstepPageViewModel>(app);
        await Ui(() => { page.EditItemCommand.Execute(new WorkstepCategory { Id = Guid.NewGuid(), Name = "Finish" }); return true; });
        NewWorkstepCategoryModalPageViewModel? dialog = null;
        // Looked for in the whole stack: the first-run dialogs the start queues may open over it.
        await WaitFor(() => (dialog = Shell.Current.Navigation.ModalStack.Concat(Shell.Current.Navigation.NavigationStack)
            .Select(p => p?.BindingContext).OfType<NewWorkstepCategoryModalPageViewModel>().FirstOrDefault()) is not null, "the workstep category dialog");
        Assert.Equal((true, "Finish"), await Ui(() => (dialog!.IsEdit, dialog.Name)));
    }

    /// <summary>An hourly rate opened by its page's EditItem and given another printer is stored with that printer.</summary>
    [Fact]
    public async Task AnEditedHourlyRateKeepsTheNewlyPickedPrinter()
    {
        string folder = NewFolder();
        await OpenAppAsync(folder);
        Printer3d a1 = new() { Id = Guid.NewGuid(), Model = "A1", Price = 500 }, b2 = new() { Id = Guid.NewGuid(), Model = "B2", Price = 900 };
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(a1);
        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(b2);
        await DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(new() { Name = "Workshop", ReplacementCosts = 1000, MachineHours = 50, PrinterId = b2.Id });
        MauiApp app = await Start(folder);
        MachineHourRatesPageViewModel rates = await Resolve<MachineHourRatesPageViewModel>(app);
        HourlyMachineRate stored = Assert.Single(await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync());
        await Ui(() => { rates.EditItemCommand.Execute(stored); return true; });
        NewHourlyMachineModalPageViewModel? rate = null;
        await WaitFor(() => (rate = Shell.Current.CurrentPage?.BindingContext as NewHourlyMachineModalPageViewModel) is not null, "the hourly-rate dialog");
        await Task.Delay(500);
        await Ui(() => { rate!.Printer = rate.Printers!.Single(p => p.Model == "A1"); rate.Name = "Workshop"; return true; });
        await rate!.SaveCommand.ExecuteAsync(null);

        await OpenAppAsync(folder);
        HourlyMachineRate kept = Assert.Single(await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync());
        Assert.Equal(("Workshop", a1.Id), (kept.Name, kept.PrinterId));
    }

    /// <summary>NewCustomerModalPage: a customer edited and saved keeps its e-mail address, and without a contact person
    /// none is stored.</summary>
    [Fact]
    public async Task ACustomersEmailIsKeptOverAnEdit()
    {
        string folder = NewFolder();
        await OpenAppAsync(folder);
        await DatabaseHandler.Instance.SetCustomerAsync(new() { Name = "Jonas", EmailAddresses = [new() { EmailAddress = "jonas@example.com" }] });
        MauiApp app = await Start(folder);
        NewCustomerModalPageViewModel customer = await Resolve<NewCustomerModalPageViewModel>(app);
        Customer3d stored = Assert.Single(await DatabaseHandler.Instance.GetCustomersWithChildrenAsync());
        await Ui(() => { customer.ApplyQueryAttributes(new Dictionary<string, object> { ["customer"] = stored }); return true; });
        await customer.SaveCommand.ExecuteAsync(null);

        await OpenAppAsync(folder);
        Customer3d kept = Assert.Single(await DatabaseHandler.Instance.GetCustomersWithChildrenAsync());
        Assert.Equal("jonas@example.com", Assert.Single(kept.EmailAddresses).EmailAddress);
        Assert.Null(kept.ContactPerson);
    }

    /// <summary>NewPrintFileModalPage in filament mode with a comma culture: the preset diameter "1.75" gives 1 m of
    /// filament its volume in cm³.</summary>
    [Fact]
    public async Task AFilamentFilesVolumeIsRightWithACommaCulture()
    {
        MauiApp app = await Start(NewFolder());
        NewPrintFileModalPageViewModel file = await Resolve<NewPrintFileModalPageViewModel>(app);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new("de-DE");
        try
        {
            await Ui(() => { file.Name = "Benchy"; file.SelectedIndex = 1; file.Length = 1; file.Duration = 2; return true; });
            await file.SaveCommand.ExecuteAsync(null);
        }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(2.41, file.File!.Volume, 2);
    }

    /// <summary>NewPrintFileModalPage opened by a file's Edit: a weight in kilograms keeps its unit after the print-time
    /// calculator was opened and closed over the dialog, and Save stores it so.</summary>
    [Fact]
    public async Task AnEditedFilesWeightUnitIsKeptOverThePrintTimeCalculator()
    {
        string folder = NewFolder();
        await OpenAppAsync(folder);
        await DatabaseHandler.Instance.SetFileWithChildrenAsync(new() { Name = "Bracket", PrintTime = 2, Weight = new(2, Unit.Kilogram) });
        MauiApp app = await Start(folder);
        // The loading page may still redirect (go back) just after the start; the dialog opened below must not be closed by it.
        await Task.Delay(1000);
        FilesPageViewModel page = await Resolve<FilesPageViewModel>(app);
        File3d stored = Assert.Single(await DatabaseHandler.Instance.GetFilesWithChildrenAsync());
        await Ui(() => { page.EditItemCommand.Execute(stored); return true; });
        NewPrintFileModalPageViewModel? edit = null;
        await WaitFor(() => (edit = Shell.Current.CurrentPage?.BindingContext as NewPrintFileModalPageViewModel) is not null, "the file dialog");
        await Task.Delay(500);
        await Ui(() => edit!.UseVolumeForCalculation = false);
        await Ui(() => edit!.CalculatePrintTimeCommand.ExecuteAsync(null));
        await WaitFor(() => Shell.Current.CurrentPage is CalculatePrintingTimeModalPage, "the print-time calculator");
        await Ui(() => Shell.Current.Navigation.PopModalAsync());
        await WaitFor(() => Shell.Current.CurrentPage?.BindingContext == edit, "the file dialog again");
        await Task.Delay(500);
        Assert.Equal(Unit.Kilogram, await Ui(() => edit!.Unit));
        await edit!.SaveCommand.ExecuteAsync(null);

        await OpenAppAsync(folder);
        Assert.Equal(Unit.Kilogram, Assert.Single(await DatabaseHandler.Instance.GetFilesWithChildrenAsync()).Weight?.Unit);
    }

    /// <summary>DeleteItem of an item's and an hourly rate's row: after the user confirms, both are gone.</summary>
    [Fact]
    public async Task ItemsAndHourlyRatesDeleteAfterConfirming()
    {
        MauiApp app = await OpenAppAsync(NewFolder());
        MauiPlatform.Start(app);
        Item3d item = new() { Name = "Magnet" };
        HourlyMachineRate rate = new() { Name = "Workshop" };
        await DatabaseHandler.Instance.SetItemWithChildrenAsync(item);
        await DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(rate);
        MauiPlatform.Answers.Enqueue(Strings.Delete);
        await (await Resolve<ItemsPageViewModel>(app)).DeleteItemCommand.ExecuteAsync(item);
        MauiPlatform.Answers.Enqueue(Strings.Delete);
        await (await Resolve<MachineHourRatesPageViewModel>(app)).DeleteItemCommand.ExecuteAsync(rate);
        Assert.Empty(await DatabaseHandler.Instance.GetItemsWithChildrenAsync());
        Assert.Empty(await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync());
    }

    /// <summary>CustomerPage's toolbar delete takes the customers picked in the page's list and removes them, two at once,
    /// from the list and (flagged deleted, as a row's Delete does) from the database, so a reload lists only the third.</summary>
    [Fact]
    public async Task TwoCustomersAreDeletedAtOnceFromTheToolbar()
    {
        MauiApp app = await OpenAppAsync(NewFolder());
        MauiPlatform.Start(app);
        foreach (string name in new[] { "Anna", "Ben", "Cem" })
            await DatabaseHandler.Instance.SetCustomerAsync(new() { Name = name });
        CustomerPage view = await Resolve<CustomerPage>(app);
        CustomerPageViewModel page = (CustomerPageViewModel)view.BindingContext;
        await page.RefreshCommand.ExecuteAsync(null);
        await Ui(() =>
        {
            CollectionView list = view.GetVisualTreeDescendants().OfType<CollectionView>().Single();
            foreach (Customer3d customer in page.Customers!.Where(c => c.Name != "Cem")) list.SelectedItems.Add(customer);
            return true;
        });
        MauiPlatform.Answers.Enqueue(Strings.Delete);
        await page.DeleteSelectionCommand.ExecuteAsync(null);
        Assert.Equal(["Cem"], page.Customers!.Select(c => c.Name));
        await page.RefreshCommand.ExecuteAsync(null);
        Assert.Equal(["Cem"], page.Customers!.Select(c => c.Name));
    }

    public static TheoryData<string> SelectionPages => ["Files", "Items", "Storage", "Printers", "Worksteps", "Materials", "Calculations", "HourlyRates"];

    /// <summary>The list pages' selection delete (DeleteSelection, as CustomerPage's toolbar runs it): two of three picked
    /// entries, once the user confirms, are gone from the page and, flagged deleted as a row's Delete does, from the
    /// database, so the page's load after a restart lists only the third.</summary>
    [Theory, MemberData(nameof(SelectionPages))]
    public async Task ASelectionDeleteIsStoredSoTheEntriesStayGoneAfterARestart(string kind)
    {
        DatabaseHandler db() => DatabaseHandler.Instance;
        Task<List<string>> run = kind switch
        {
            "Files" => DeleteTwoOfThree<FilesPageViewModel, File3d>(n => new() { Name = n }, f => db().SetFileAsync(f), p => p.RefreshCommand.ExecuteAsync(null), p => p.Files, (p, l) => p.SelectedFileList = l, p => p.DeleteSelectionCommand.ExecuteAsync(null), f => f.Name),
            "Items" => DeleteTwoOfThree<ItemsPageViewModel, Item3d>(n => new() { Name = n }, i => db().SetItemWithChildrenAsync(i), p => p.RefreshCommand.ExecuteAsync(null), p => p.Items, (p, l) => p.SelectedItemList = l, p => p.DeleteSelectionCommand.ExecuteAsync(null), i => i.Name),
            "Storage" => DeleteTwoOfThree<StoragePageViewModel, Item3d>(n => new() { Name = n }, i => db().SetItemWithChildrenAsync(i), p => p.LoadItemsFromDatabaseCommand.ExecuteAsync(null), p => p.Items, (p, l) => p.SelectedItemList = l, p => p.DeleteSelectionCommand.ExecuteAsync(null), i => i.Name),
            "Printers" => DeleteTwoOfThree<PrinterPageViewModel, Printer3d>(n => new() { Model = n }, r => db().SetPrinterWithChildrenAsync(r), p => p.RefreshCommand.ExecuteAsync(null), p => p.Printers, (p, l) => p.SelectedPrinterList = l, p => p.DeleteSelectionCommand.ExecuteAsync(null), r => r.Model),
            "Worksteps" => DeleteTwoOfThree<WorkstepPageViewModel, Workstep>(n => new() { Name = n }, w => db().SetWorkstepAsync(w), p => p.RefreshCommand.ExecuteAsync(null), p => p.Worksteps, (p, l) => p.SelectedWorkstepList = l, p => p.DeleteSelectionCommand.ExecuteAsync(null), w => w.Name),
            "Materials" => DeleteTwoOfThree<MaterialsPageViewModel, Material3d>(n => new() { Name = n }, m => db().SetMaterialAsync(m), p => p.RefreshCommand.ExecuteAsync(null), p => p.Materials, (p, l) => p.SelectedMaterialList = l, p => p.DeleteSelectionCommand.ExecuteAsync(null), m => m.Name),
            "Calculations" => DeleteTwoOfThree<CalculationsPageViewModel, Calculation3dEnhanced>(n => new() { Name = n }, c => db().SetCalculationAsync(c), p => p.RefreshCommand.ExecuteAsync(null), p => p.Calculations, (p, l) => p.SelectedCalculations = [.. l.Cast<object>()], p => p.DeleteSelectionCommand.ExecuteAsync(null), c => c.Name),
            "HourlyRates" => DeleteTwoOfThree<MachineHourRatesPageViewModel, HourlyMachineRate>(n => new() { Name = n }, r => db().SetHourlyMachineRateWithChildrenAsync(r), p => p.RefreshCommand.ExecuteAsync(null), p => p.HourlyMachineRates, (p, l) => p.SelectedMachineHourRateList = l, p => p.DeleteSelectionCommand.ExecuteAsync(null), r => r.Name),
            _ => throw new ArgumentException(kind),
        };
        Assert.Equal(["Cem"], await run);
    }

    /// <summary>Stores Anna, Ben and Cem, loads them on the page, picks Anna and Ben, runs the page's DeleteSelection (answering
    /// Delete) and checks the page shows only Cem; then gives the names the page lists after a restart.</summary>
    static async Task<List<string>> DeleteTwoOfThree<TPage, T>(Func<string, T> make, Func<T, Task<int>> store, Func<TPage, Task> load,
        Func<TPage, IEnumerable<T>?> shown, Action<TPage, System.Collections.IList> select, Func<TPage, Task> delete, Func<T, string> name) where TPage : notnull
    {
        string folder = NewFolder();
        MauiApp app = await OpenAppAsync(folder);
        MauiPlatform.Start(app);
        foreach (string n in new[] { "Anna", "Ben", "Cem" })
            await store(make(n));
        TPage page = await Resolve<TPage>(app);
        await load(page);
        await Ui(() => { select(page, new System.Collections.ObjectModel.ObservableCollection<object>(shown(page)!.Where(e => name(e) != "Cem").Cast<object>())); return true; });
        MauiPlatform.Answers.Enqueue(Strings.Delete);
        await delete(page);
        Assert.Equal(["Cem"], await Ui(() => shown(page)!.Select(name).ToList()));

        app = await OpenAppAsync(folder);
        page = await Resolve<TPage>(app);
        await load(page);
        return await Ui(() => shown(page)!.Select(name).ToList());
    }
}

/// <summary>The rules the data pages rest on.</summary>
[Collection("App")]
public class DataPagesRuleTests
{
    static Manufacturer Prusa { get; } = new() { Id = Guid.NewGuid(), Name = "Prusa" };

    static readonly Material3d[] materials =
    [
        new() { Id = Guid.NewGuid(), Name = "PLA Galaxy Black", Manufacturer = Prusa, ColorCode = "#000000" },
        new() { Id = Guid.NewGuid(), Name = "PETG Orange", Manufacturer = new() { Id = Guid.NewGuid(), Name = "Extrudr" }, ColorCode = "#FF8000" },
        new() { Id = Guid.NewGuid(), Name = "ASA white" },
    ];

    static Task<List<string>> ShownAsync(FilterMaterial3d filter) => MauiPlatform.Dispatcher.InvokeAsync(() =>
    {
        SearchableListView view = new() { Filter = filter };
        return materials.Where(view.FilterListView).Select(m => m.Name).ToList();
    });

    static ListViewFilterProperty By(FilterProperty property) => new() { Property = property, LocalisedName = property.ToString() };

    /// <summary>SearchableListView.FilterListView: an inactive filter shows all; the search text (trimmed, any case, literal)
    /// matches the searched properties; a manufacturer list and colours narrow further (AND).</summary>
    [Fact]
    public async Task FilterListViewNarrowsMaterialsBySearchManufacturerAndColour()
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N")));
        Assert.Equal(3, (await ShownAsync(new() { IsActive = false, SearchText = "nothing matches" })).Count);
        Assert.Equal(["PLA Galaxy Black"], await ShownAsync(new() { IsActive = true, SearchText = " galaxy ", SearchedPropertiesList = [By(FilterProperty.Name)] }));
        Assert.Equal(["PLA Galaxy Black"], await ShownAsync(new() { IsActive = true, SearchText = "prusa", SearchedPropertiesList = [By(FilterProperty.Manufacturer)] }));
        Assert.Equal(["PLA Galaxy Black"], await ShownAsync(new() { IsActive = true, Manufacturers = [new() { Id = Prusa.Id }] }));
        Assert.Equal(["PETG Orange"], await ShownAsync(new() { IsActive = true, Colors = [Color.FromArgb("#FF8000")] }));
        Assert.Empty(await ShownAsync(new() { IsActive = true, SearchText = "PETG", SearchedPropertiesList = [By(FilterProperty.Name)], Manufacturers = [Prusa] }));
    }

    /// <summary>NewHourlyMachineRateModalPage: depreciation (price / years), interest (half the price × rate %), running costs;
    /// monthly figures are taken ×12 against the hours ×12; the lifetime costs are the price plus each year's interest and
    /// running costs. Save is allowed only with a name, hours and a price.</summary>
    [Fact]
    public async Task MachineHourRateIsComputedFromTheDialogsInputs()
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N")), typeof(PrintCostCalculator3d.App).Assembly);
        MauiApp app = MauiProgram.CreateMauiApp();
        NewHourlyMachineModalPageViewModel dialog = await MauiPlatform.Dispatcher.InvokeAsync(() =>
        {
            app.Services.GetRequiredService<IApplication>();
            return app.Services.GetRequiredService<NewHourlyMachineModalPageViewModel>();
        });
        await MauiPlatform.Dispatcher.InvokeAsync(() =>
        {
            dialog.IsPerYear = false;
            dialog.UsefulYears = 4;
            dialog.InterestRate = 3;
            dialog.ReplacementCosts = 1000;
            dialog.MaintenanceCosts = 10;
            dialog.MachineHours = 50;
            return true;
        });
        Assert.Equal(250, dialog.Depreciation);
        Assert.Equal(15, dialog.Interest);
        Assert.Equal((250 + 15 + 120) / 600.0, dialog.MachineHourRate, 6);
        Assert.Equal(1000 + (15 + 120) * 4.0, dialog.LifeTimeCosts);
        Assert.False(dialog.SaveCommand.CanExecute(null));
        await MauiPlatform.Dispatcher.InvokeAsync(() => dialog.Name = "Workshop");
        Assert.True(dialog.SaveCommand.CanExecute(null));
    }
}
