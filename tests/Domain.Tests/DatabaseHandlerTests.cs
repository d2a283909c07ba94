/*
 * Exercises the database handler against a fresh SQLite file. The tests cover entities written by
 * one handler and read by another opened on the same path, soft deletion, imports that keep or
 * replace existing rows, and storage transactions that follow their storage. Each test writes
 * through `Set…WithChildrenAsync` and checks the result by reading back with
 * `Get…WithChildrenAsync`, sometimes on the raw `DbConnection`.
 */
namespace Domain.Tests;

public sealed class DatabaseHandlerTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own database file under
    /// the temp folder.
    /// </summary>
    readonly string path = Path.Combine(Path.GetTempPath(), $"domain-{Guid.NewGuid():N}.db3");

    public void Dispose()
    {
        // Closes the pooled async connections that still hold the file open, so the delete on the
        // next line can succeed.
        SQLite.SQLiteAsyncConnection.ResetPool();
        File.Delete(path);
    }

    [Fact]
    public async Task Entities_AreThereAfterReopeningTheFile()
    {
        DatabaseHandler db = new(path);
        Assert.True(db.IsInitialized);
        Calculation3dEnhanced calc = CostCalculationTests.Example();
        calc.CalculateCosts();
        Printer3d printer = calc.PrintInfos[0].Printer!;
        printer.Maintenances = [new() { Id = Guid.NewGuid(), Description = "Nozzle", Costs = 12 }];
        Material3d material = calc.AvailableMaterials[0];
        // The profile starts without an id; the assertion after the writes shows that saving it
        // assigns one.
        Calculation3dProfile profile = new() { Name = "Default", Printers = [printer], FailRate = 5 };   // no id yet
        // Writing one new material reports one row written.
        Assert.Equal(1, await db.SetMaterialWithChildrenAsync(material));
        await db.SetPrinterWithChildrenAsync(printer);
        await db.SetEnhancedCalculationWithChildrenAsync(calc);
        await db.SetCalculationProfileWithChildrenAsync(profile);
        Assert.NotEqual(Guid.Empty, profile.Id);

        // A second handler on the same path proves the data came from the file and not from the
        // first handler's objects.
        DatabaseHandler reopened = new(path);
        Material3d storedMaterial = Assert.Single(await reopened.GetMaterialsWithChildrenAsync());
        Assert.Equal((material.Id, "PLA", 25.0, Unit.Kilogram), (storedMaterial.Id, storedMaterial.Name, storedMaterial.UnitPrice, storedMaterial.Unit));
        Printer3d storedPrinter = Assert.Single(await reopened.GetPrintersWithChildrenAsync());
        Assert.Equal(("Prusa MK4", 0.64, 12.0), (storedPrinter.Name, storedPrinter.HourlyMachineRate!.CalcMachineHourRate, storedPrinter.Maintenances.Single().Costs));
        Calculation3dEnhanced storedCalc = Assert.Single(await reopened.GetEnhancedCalculationsWithChildrenAsync());
        // Total costs and hash code come back from the stored row even though the loaded
        // calculation reports itself as not calculated.
        Assert.Equal((calc.TotalCosts, calc.HashCode), (storedCalc.TotalCosts, storedCalc.HashCode));
        Assert.False(storedCalc.IsCalculated);
        storedCalc.CalculateCosts();
        // Recalculating the loaded calculation gives the original total to nine decimals, so its
        // stored inputs are complete.
        Assert.Equal(calc.TotalCosts, storedCalc.TotalCosts, 9);
        Assert.Equal(storedPrinter, Assert.Single((await reopened.GetCalculationProfilesWithChildrenAsync()).Single().Printers));

        // A changed row written straight through the connection, as the calculator page does after removing an entry.
        storedCalc.RemoveItemFromCalculation(storedCalc.PrintInfos[0]);
        // A plain row update on the reopened handler's connection is enough for the removed print
        // info to vanish when the first handler reads again.
        await reopened.DbConnection.UpdateAsync(storedCalc);
        Assert.Empty((await db.GetEnhancedCalculationsWithChildrenAsync()).Single().PrintInfos);
    }

    [Fact]
    public async Task SetAndDelete_SoftDeletedAreHiddenAndImportsKeepOrReplace()
    {
        DatabaseHandler db = new(path);
        Customer3d anna = new() { Id = Guid.NewGuid(), Name = "Anna", EmailAddresses = [new() { EmailAddress = "anna@example.com" }] };
        Customer3d ben = new() { Id = Guid.NewGuid(), Name = "Ben" };
        // The second argument decides whether existing ids are replaced; here both customers are
        // new.
        await db.SetCustomersWithChildrenAsync([anna, ben], true);

        ben.IsDeleted = true;
        // A customer flagged `IsDeleted` and saved stays in the file but is left out of the list
        // below.
        await db.SetCustomerAsync(ben);
        Assert.Equal("anna@example.com", Assert.Single(await db.GetCustomersWithChildrenAsync()).EmailAddresses.Single().EmailAddress);

        Customer3d imported = new() { Id = anna.Id, Name = "Anna B." };
        // With replace off, an import whose id already exists writes nothing (0) and the old name
        // stays; with replace on, it writes one row and the name changes.
        Assert.Equal(0, await db.SetCustomersWithChildrenAsync([imported], false));
        Assert.Equal("Anna", (await db.GetCustomersWithChildrenAsync()).Single().Name);
        Assert.Equal(1, await db.SetCustomersWithChildrenAsync([imported], true));
        Assert.Equal("Anna B.", (await db.GetCustomersWithChildrenAsync()).Single().Name);

        await db.DeleteCustomerAsync(imported);
        Assert.Empty(await db.GetCustomersWithChildrenAsync());
    }

    [Fact]
    public async Task Storage_TransactionsOfALocationAreStoredAndDeletedWithTheStorage()
    {
        DatabaseHandler db = new(path);
        Storage3dLocation shelf = new() { Id = Guid.NewGuid(), Location = "A1" };
        Storage3d storage = new() { Id = Guid.NewGuid(), Name = "Cabinet", Locations = [shelf] };
        Storage3dItem pla = new() { Id = Guid.NewGuid(), Name = "PLA", Material = new() { Name = "PLA", Unit = Unit.Kilogram } };
        shelf.Items.Add(pla);
        await db.SetStorageWithChildrenAsync(storage);

        // The stock change is passed a new item that carries only the id, so the transaction is
        // matched to the stored item by id alone.
        shelf.AddToStock(new Storage3dItem { Id = pla.Id }, 2, Unit.Kilogram);   // a copy of the item, as the page passes it
        // 2 kg in and 500 g out in grams gives 1.5 kg, the amount the loaded item must show.
        shelf.TakeFromStock(pla, 500, Unit.Gram);
        await db.SetStorageLocationWithChildrenAsync(shelf);

        Storage3dItem stored = (await db.GetStorageItemWithChildrenAsync(pla.Id))!;
        Assert.Equal(2, stored.Transactions.Count);
        Assert.Equal(1.5, stored.Amount, 9);
        Storage3d loaded = Assert.Single(await db.GetStoragesWithChildrenAsync());
        Assert.Equal(1.5, loaded.Locations.Single().Items.Single().Amount, 9);

        await db.DeleteStorageTransactionAsync(stored.Transactions.First(t => t.IsAddition));
        // With the addition deleted, only the 0.5 kg withdrawal remains, so the amount drops to
        // -0.5.
        Assert.Equal(-0.5, (await db.GetStorageItemWithChildrenAsync(pla.Id))!.Amount, 9);
        await db.DeleteStorageAsync(storage);
        Assert.Empty(await db.GetStoragesWithChildrenAsync());
        Assert.Null(await db.GetStorageItemWithChildrenAsync(pla.Id));
        // Deleting the storage also removes its item and every transaction row.
        Assert.Empty(await db.DbConnection.Table<Storage3dTransaction>().ToListAsync());
    }
}
