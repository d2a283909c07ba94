/*
 * Every write goes through RunAsync, which runs a synchronous callback inside one transaction of
 * the async connection and hands back the row count that callback summed. Write gives an entity an
 * Id before inserting it, so the caller's object carries the new Id afterwards. Reads go through
 * GetAllAsync, which loads a whole table and drops soft-deleted rows in memory. The storage tree
 * is rebuilt on read by grouping each level by parent id, written recursively with parent ids
 * stamped onto children, and deleted from the leaves upward. Instance has to be assigned before
 * any code reads it.
 */
namespace TelmeNia.Print3d.SQLite;

/// <summary>
/// Stores the domain objects in a SQLite database file. Each entity type has a table; lists and
/// references of an entity go into its <see cref="Entity3d.ChildrenJson"/> column, except the storage
/// tree (locations, items, transactions), which has tables of its own. The list getters leave out
/// entities flagged <c>IsDeleted</c>. Set methods insert or replace and give the number of rows written;
/// an entity without an id gets a new one.
/// </summary>
public class DatabaseHandler
{
    #region Properties
    /// <summary>
    /// Starts as null; null! only silences the nullable warning, so reading Instance before
    /// assignment yields null.
    /// </summary>
    public static DatabaseHandler Instance { get; set; } = null!;
    public SQLiteAsyncConnection DbConnection { get; }
    public bool IsInitialized { get; }

    /// <summary>
    /// The constructor creates a table for each type listed here; an entity type left out of this
    /// array never gets its table from this class.
    /// </summary>
    static readonly Type[] Tables =
    [
        typeof(Calculation3dEnhanced), typeof(Calculation3dProfile), typeof(Print3dInfo), typeof(File3dUsage), typeof(Item3dUsage), typeof(File3d),
        typeof(Material3d), typeof(Material3dType), typeof(Manufacturer), typeof(Printer3d), typeof(HourlyMachineRate),
        typeof(Maintenance3d), typeof(Workstep), typeof(WorkstepCategory), typeof(Item3d), typeof(ProcedureAddition),
        typeof(ProcedureCalculationParameter), typeof(Customer3d), typeof(Storage3d), typeof(Storage3dLocation),
        typeof(Storage3dItem), typeof(Storage3dTransaction),
    ];
    #endregion

    #region Constructor
    /// <summary>Opens (or creates) the database at <paramref name="dbPath"/> and creates the missing tables.</summary>
    public DatabaseHandler(string dbPath)
    {
        // The async connection serves all later calls. Table creation below opens a separate
        // synchronous connection to the same file, disposed when the try block ends.
        DbConnection = new(dbPath);
        try
        {
            using SQLiteConnection connection = new(dbPath);
            // CreateTable creates a missing table and adds columns for new properties to an
            // existing one.
            foreach (Type table in Tables) connection.CreateTable(table);
            // Reached only when every CreateTable succeeded. A SQLiteException leaves
            // IsInitialized false, but the constructor still returns with DbConnection set.
            IsInitialized = true;
        }
        catch (SQLiteException) { IsInitialized = false; }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Filters in memory after reading the full table. Types that are not IDeletable are always
    /// kept, IDeletable ones only when IsDeleted is false. Example: three Customer3d rows, one
    /// flagged, give a list of two.
    /// </summary>
    async Task<List<T>> GetAllAsync<T>() where T : Entity3d, new() =>
        [.. (await DbConnection.Table<T>().ToListAsync()).Where(x => x is not IDeletable { IsDeleted: true })];

    static int Write<T>(SQLiteConnection connection, T entity) where T : Entity3d
    {
        // The Id is set on the caller's object before the insert. The caller therefore sees it
        // afterwards, and WriteStorage and its helpers can copy it into the children's parent ids.
        if (entity.Id == Guid.Empty) entity.Id = Guid.NewGuid();
        // InsertOrReplace matches on the primary key, so a stored row with the same Id is
        // overwritten whole. Passing typeof(T) maps the row by the static type T, not the runtime
        // type.
        return connection.InsertOrReplace(entity, typeof(T));
    }

    async Task<int> RunAsync(Func<SQLiteConnection, int> action)
    {
        int rows = 0;
        // The callback runs inside one transaction, so a batch commits whole or, if the callback
        // throws, rolls back and the exception reaches the caller. rows is captured by the lambda
        // and read only after the await.
        await DbConnection.RunInTransactionAsync(c => rows = action(c));
        return rows;
    }

    /// <summary>
    /// SetAllAsync below writes a batch in one transaction. With replaceExisting false, an entity
    /// whose Id Find locates is skipped and counts 0. A null list writes nothing and gives 0.
    /// Example: five files, two already stored, replaceExisting false returns 3.
    /// </summary>
    Task<int> SetAsync<T>(T entity) where T : Entity3d => RunAsync(c => Write(c, entity));

    /// <summary>Writes all <paramref name="entities"/>; without <paramref name="replaceExisting"/> those already stored are kept.</summary>
    Task<int> SetAllAsync<T>(IEnumerable<T>? entities, bool replaceExisting, Func<SQLiteConnection, T, int>? write = null) where T : Entity3d, new() =>
        RunAsync(c => (entities ?? []).Sum(x => replaceExisting || c.Find<T>(x.Id) is null ? (write ?? Write)(c, x) : 0));

    /// <summary>
    /// Deletes by primary key, so the row is gone whatever its IsDeleted flag. The result is the
    /// number of rows removed, 0 when the Id is not stored.
    /// </summary>
    Task<int> DeleteAsync<T>(T entity) where T : Entity3d => DbConnection.DeleteAsync<T>(entity.Id);
    #endregion

    #region Calculations
    public Task<List<Calculation3dEnhanced>> GetEnhancedCalculationsWithChildrenAsync() => GetAllAsync<Calculation3dEnhanced>();
    /// <summary>
    /// The WithChildren and plain setters make the same call; each writes the single entity row.
    /// </summary>
    public Task<int> SetEnhancedCalculationWithChildrenAsync(Calculation3dEnhanced calculation) => SetAsync(calculation);
    public Task<int> SetCalculationAsync(Calculation3dEnhanced calculation) => SetAsync(calculation);
    /// <summary>
    /// Unlike the other batch setters, calculations default to replaceExisting true, so stored
    /// calculations with the same Id are overwritten.
    /// </summary>
    public Task<int> SetCalculationsWithChildrenAsync(List<Calculation3dEnhanced> calculations, bool replaceExisting = true) => SetAllAsync(calculations, replaceExisting);

    public Task<List<Calculation3dProfile>> GetCalculationProfilesWithChildrenAsync() => GetAllAsync<Calculation3dProfile>();
    public Task<int> SetCalculationProfileWithChildrenAsync(Calculation3dProfile profile) => SetAsync(profile);
    public Task<int> SetProfileAsync(Calculation3dProfile profile) => SetAsync(profile);
    public Task<int> SetCalculationProfilesWithChildrenAsync(List<Calculation3dProfile> profiles, bool replaceExisting) => SetAllAsync(profiles, replaceExisting);
    public Task<int> DeleteCalculationProfileAsync(Calculation3dProfile profile) => DeleteAsync(profile);

    public Task<List<Print3dInfo>> GetPrintInfosWithChildrenAsync() => GetAllAsync<Print3dInfo>();
    public Task<int> SetPrintInfoWithChildrenAsync(Print3dInfo printInfo) => SetAsync(printInfo);
    public Task<int> SetFileUsageWithChildrenAsync(File3dUsage fileUsage) => SetAsync(fileUsage);
    public Task<int> SetItemUsageWithChildrenAsync(Item3dUsage itemUsage) => SetAsync(itemUsage);

    public Task<List<File3d>> GetFilesWithChildrenAsync() => GetAllAsync<File3d>();
    public Task<int> SetFileWithChildrenAsync(File3d file) => SetAsync(file);
    public Task<int> SetFileAsync(File3d file) => SetAsync(file);
    public Task<int> SetFilesWithChildrenAsync(List<File3d> files, bool replaceExisting) => SetAllAsync(files, replaceExisting);
    public Task<int> DeleteFileAsync(File3d file) => DeleteAsync(file);
    #endregion

    #region Materials
    public Task<List<Material3d>> GetMaterialsWithChildrenAsync() => GetAllAsync<Material3d>();
    public Task<int> SetMaterialWithChildrenAsync(Material3d material) => SetAsync(material);
    public Task<int> SetMaterialAsync(Material3d material) => SetAsync(material);
    public Task<int> SetMaterialsWithChildrenAsync(List<Material3d> materials, bool replaceExisting) => SetAllAsync(materials, replaceExisting);
    public Task<int> DeleteMaterialAsync(Material3d material) => DeleteAsync(material);

    public Task<List<Material3dType>> GetMaterialTypesWithChildrenAsync() => GetAllAsync<Material3dType>();
    public Task<int> SetMaterialTypesWithChildrenAsync(List<Material3dType> types, bool replaceExisting) => SetAllAsync(types, replaceExisting);

    public Task<List<Manufacturer>> GetManufacturersWithChildrenAsync() => GetAllAsync<Manufacturer>();
    public Task<int> SetManufacturerWithChildrenAsync(Manufacturer manufacturer) => SetAsync(manufacturer);
    public Task<int> SetManufacturersWithChildrenAsync(List<Manufacturer> manufacturers, bool replaceExisting) => SetAllAsync(manufacturers, replaceExisting);
    #endregion

    #region Printers
    public Task<List<Printer3d>> GetPrintersWithChildrenAsync() => GetAllAsync<Printer3d>();
    public Task<int> SetPrinterWithChildrenAsync(Printer3d printer) => SetAsync(printer);
    public Task<int> SetPrinterAsync(Printer3d printer) => SetAsync(printer);
    public Task<int> SetPrintersWithChildrenAsync(List<Printer3d> printers, bool replaceExisting) => SetAllAsync(printers, replaceExisting);

    public Task<List<HourlyMachineRate>> GetHourlyMachineRatesWithChildrenAsync() => GetAllAsync<HourlyMachineRate>();
    public Task<int> SetHourlyMachineRateWithChildrenAsync(HourlyMachineRate rate) => SetAsync(rate);
    public Task<int> SetHourlyMachineRatesWithChildrenAsync(List<HourlyMachineRate> rates, bool replaceExisting) => SetAllAsync(rates, replaceExisting);

    public Task<int> SetMaintenanceWithChildrenAsync(Maintenance3d maintenance) => SetAsync(maintenance);
    public Task<int> SetMaintenanceAsync(Maintenance3d maintenance) => SetAsync(maintenance);
    #endregion

    #region Worksteps, items and procedure additions
    public Task<List<Workstep>> GetWorkstepsWithChildrenAsync() => GetAllAsync<Workstep>();
    public Task<int> SetWorkstepWithChildrenAsync(Workstep workstep) => SetAsync(workstep);
    public Task<int> SetWorkstepAsync(Workstep workstep) => SetAsync(workstep);
    public Task<int> SetWorkstepsWithChildrenAsync(List<Workstep> worksteps, bool replaceExisting) => SetAllAsync(worksteps, replaceExisting);
    public Task<int> DeleteWorkstepAsync(Workstep workstep) => DeleteAsync(workstep);

    public Task<List<WorkstepCategory>> GetWorkstepCategoriesWithChildrenAsync() => GetAllAsync<WorkstepCategory>();
    public Task<int> SetWorkstepCategoryWithChildrenAsync(WorkstepCategory category) => SetAsync(category);
    public Task<int> SetWorkstepCategoryAsync(WorkstepCategory category) => SetAsync(category);
    public Task<int> SetWorkstepCategoriesWithChildrenAsync(List<WorkstepCategory> categories, bool replaceExisting) => SetAllAsync(categories, replaceExisting);

    public Task<List<Item3d>> GetItemsWithChildrenAsync() => GetAllAsync<Item3d>();
    public Task<int> SetItemWithChildrenAsync(Item3d item) => SetAsync(item);
    public Task<int> SetItemsWithChildrenAsync(List<Item3d> items, bool replaceExisting) => SetAllAsync(items, replaceExisting);

    public Task<List<ProcedureAddition>> GetProcedureAdditionsWithChildrenAsync() => GetAllAsync<ProcedureAddition>();
    public Task<int> SetProcedureAdditionWithChildrenAsync(ProcedureAddition addition) => SetAsync(addition);
    public Task<int> SetProcedureAdditionsWithChildrenAsync(List<ProcedureAddition> additions, bool replaceExisting) => SetAllAsync(additions, replaceExisting);

    public Task<List<ProcedureCalculationParameter>> GetCalculationProcedureParametersWithChildrenAsync() => GetAllAsync<ProcedureCalculationParameter>();
    public Task<int> SetCalculationProcedureParameterWithChildrenAsync(ProcedureCalculationParameter parameter) => SetAsync(parameter);
    public Task<int> SetCalculationProcedureParametersWithChildrenAsync(List<ProcedureCalculationParameter> parameters, bool replaceExisting) => SetAllAsync(parameters, replaceExisting);
    #endregion

    #region Customers
    public Task<List<Customer3d>> GetCustomersWithChildrenAsync() => GetAllAsync<Customer3d>();
    public Task<int> SetCustomerWithChildrenAsync(Customer3d customer) => SetAsync(customer);
    public Task<int> SetCustomerAsync(Customer3d customer) => SetAsync(customer);
    public Task<int> SetCustomersWithChildrenAsync(List<Customer3d> customers, bool replaceExisting) => SetAllAsync(customers, replaceExisting);
    public Task<int> DeleteCustomerAsync(Customer3d customer) => DeleteAsync(customer);
    #endregion

    #region Storages
    /// <summary>The storages with their locations, items and transactions (deleted ones left out).</summary>
    public async Task<List<Storage3d>> GetStoragesWithChildrenAsync()
    {
        // Each level is read once and grouped by parent id, so the tree takes four table reads
        // rather than a query per parent. A lookup gives an empty sequence for a parent without
        // children. Children whose parent is absent or soft-deleted are loaded but never attached.
        ILookup<Guid, Storage3dTransaction> transactions = (await GetAllAsync<Storage3dTransaction>()).ToLookup(t => t.ItemId);
        ILookup<Guid, Storage3dItem> items = (await GetAllAsync<Storage3dItem>()).ToLookup(i => i.LocationId);
        ILookup<Guid, Storage3dLocation> locations = (await GetAllAsync<Storage3dLocation>()).ToLookup(l => l.StorageId);
        List<Storage3d> storages = await GetAllAsync<Storage3d>();
        foreach (Storage3d storage in storages)
        {
            // Only storages that survived the IsDeleted filter get their locations attached, and
            // the same holds down the tree.
            storage.Locations = [.. locations[storage.Id]];
            foreach (Storage3dLocation location in storage.Locations)
            {
                location.Items = [.. items[location.Id]];
                foreach (Storage3dItem item in location.Items) item.Transactions = [.. transactions[item.Id]];
            }
        }
        return storages;
    }

    /// <summary>The item with its transactions, or null.</summary>
    public async Task<Storage3dItem?> GetStorageItemWithChildrenAsync(Guid id)
    {
        // FindAsync looks up by primary key only, so a soft-deleted item is still returned. Only
        // its transactions are filtered, in the query rather than in memory.
        Storage3dItem? item = await DbConnection.FindAsync<Storage3dItem>(id);
        if (item is not null)
            item.Transactions = await DbConnection.Table<Storage3dTransaction>().Where(t => t.ItemId == id && !t.IsDeleted).ToListAsync();
        return item;
    }

    /// <summary>
    /// Writes the storage and its whole tree in one transaction; the count adds the storage, every
    /// location, item and transaction.
    /// </summary>
    public Task<int> SetStorageWithChildrenAsync(Storage3d storage) => RunAsync(c => WriteStorage(c, storage));
    /// <summary>
    /// Passing WriteStorage writes each storage with its tree. With replaceExisting false, a stored
    /// storage is skipped together with all its children, including children not yet stored.
    /// </summary>
    public Task<int> SetStoragesWithChildrenAsync(List<Storage3d> storages, bool replaceExisting) => SetAllAsync(storages, replaceExisting, WriteStorage);
    public Task<int> SetStorageLocationWithChildrenAsync(Storage3dLocation location) => RunAsync(c => WriteLocation(c, location));
    public Task<int> SetStorageItemWithChildrenAsync(Storage3dItem item) => RunAsync(c => WriteItem(c, item));
    /// <summary>
    /// Writes only the storage row; its Locations are left as they are in the table.
    /// </summary>
    public Task<int> SetStorageAsync(Storage3d storage) => SetAsync(storage);
    public Task<int> SetStorageLocationAsync(Storage3dLocation location) => SetAsync(location);
    public Task<int> SetStorageItemAsync(Storage3dItem item) => SetAsync(item);
    public Task<int> SetStorageTransactionAsync(Storage3dTransaction transaction) => SetAsync(transaction);

    /// <summary>
    /// Write runs before the Sum, so a new storage already has its Id when it is stamped onto each
    /// location's StorageId. Example: one storage with two locations, each with one item holding
    /// three transactions, gives 1 + 2 + 2 + 6 = 11 rows.
    /// </summary>
    static int WriteStorage(SQLiteConnection c, Storage3d storage) => Write(c, storage) + storage.Locations.Sum(l => { l.StorageId = storage.Id; return WriteLocation(c, l); });
    static int WriteLocation(SQLiteConnection c, Storage3dLocation location) => Write(c, location) + location.Items.Sum(i => { i.LocationId = location.Id; return WriteItem(c, i); });
    static int WriteItem(SQLiteConnection c, Storage3dItem item) => Write(c, item) + item.Transactions.Sum(t => { t.ItemId = item.Id; return Write(c, t); });

    /// <summary>Deletes the storage with all its locations, items and transactions.</summary>
    public async Task<int> DeleteStorageAsync(Storage3d storage)
    {
        // Deletes from the leaves upward, each call on its own rather than in one transaction. If
        // a call throws partway, the children deleted before it stay deleted. The queries ignore
        // IsDeleted, so soft-deleted children are removed and counted as well.
        int rows = 0;
        foreach (Storage3dLocation location in await DbConnection.Table<Storage3dLocation>().Where(l => l.StorageId == storage.Id).ToListAsync())
            rows += await DeleteStorageLocationAsync(location);
        return rows + await DeleteAsync(storage);
    }

    /// <summary>Deletes the location with its items and their transactions.</summary>
    public async Task<int> DeleteStorageLocationAsync(Storage3dLocation location)
    {
        int rows = 0;
        foreach (Storage3dItem item in await DbConnection.Table<Storage3dItem>().Where(i => i.LocationId == location.Id).ToListAsync())
            rows += await DeleteStorageItemAsync(item);
        return rows + await DeleteAsync(location);
    }

    /// <summary>Deletes the item with its transactions.</summary>
    public async Task<int> DeleteStorageItemAsync(Storage3dItem item)
    {
        Guid id = item.Id;
        // One DELETE removes every transaction with this ItemId, then the item row goes; the sum
        // counts both.
        return await DbConnection.Table<Storage3dTransaction>().DeleteAsync(t => t.ItemId == id) + await DeleteAsync(item);
    }

    public Task<int> DeleteStorageTransactionAsync(Storage3dTransaction transaction) => DeleteAsync(transaction);
    #endregion
}
