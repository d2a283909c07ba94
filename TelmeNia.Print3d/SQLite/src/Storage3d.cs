namespace TelmeNia.Print3d.SQLite;

/// <summary>A storage (e.g. a shelf) with its locations. The database keeps locations, items and
/// transactions in tables of their own, each pointing to its parent.</summary>
[Table("Storages")]
public partial class Storage3d : Entity3d, IDeletable
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty, Ignore, ChildTable] public partial List<Storage3dLocation> Locations { get; set; } = [];
    [ObservableProperty] public partial bool IsDeleted { get; set; }
}

/// <summary>A place in a storage holding items.</summary>
[Table("StorageLocations")]
public partial class Storage3dLocation : Entity3d, IDeletable
{
    [ObservableProperty] public partial Guid StorageId { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(Name))] public partial string Location { get; set; } = string.Empty;
    /// <summary>The name of the location (its <see cref="Location"/>).</summary>
    public string Name => Location;
    [ObservableProperty] public partial double Capacity { get; set; }
    [ObservableProperty, Ignore, ChildTable] public partial List<Storage3dItem> Items { get; set; } = [];
    [ObservableProperty] public partial bool IsDeleted { get; set; }

    /// <summary>Books <paramref name="amount"/> into the stock of <paramref name="item"/> (adding the item to this location if needed).</summary>
    public Storage3dTransaction AddToStock(Storage3dItem item, double amount, Unit unit) => Book(item, amount, unit);
    /// <summary>Books <paramref name="amount"/> out of the stock of <paramref name="item"/>.</summary>
    public Storage3dTransaction TakeFromStock(Storage3dItem item, double amount, Unit unit) => Book(item, -amount, unit);

    Storage3dTransaction Book(Storage3dItem item, double amount, Unit unit)
    {
        Storage3dTransaction transaction = new() { Id = Guid.NewGuid(), ItemId = item.Id, DateTime = DateTimeOffset.Now, Amount = amount, Unit = unit };
        Storage3dItem? own = Items.FirstOrDefault(i => i.Equals(item));
        if (own is null) Items.Add(own = item);
        own.LocationId = Id;
        own.Transactions = [.. own.Transactions, transaction];
        if (!ReferenceEquals(own, item)) item.Transactions = [.. item.Transactions, transaction];
        return transaction;
    }
}

/// <summary>An item (usually a material) kept at a location; its stock is the sum of its transactions.</summary>
[Table("StorageItems")]
public partial class Storage3dItem : Entity3d, IDeletable
{
    [ObservableProperty] public partial Guid LocationId { get; set; }
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty, Ignore, NotifyPropertyChangedFor(nameof(Amount))] public partial Material3d? Material { get; set; }
    [ObservableProperty, Ignore, ChildTable, NotifyPropertyChangedFor(nameof(Amount))] public partial List<Storage3dTransaction> Transactions { get; set; } = [];
    [ObservableProperty] public partial bool IsDeleted { get; set; }

    /// <summary>The stock: the transactions' amounts in the material's unit (in their own unit without a material).</summary>
    public double Amount => Transactions.Where(t => !t.IsDeleted).Sum(t => t.Amount * UnitFactor.GetUnitFactor(t.Unit) / UnitFactor.GetUnitFactor(Material?.Unit ?? t.Unit));
}

/// <summary>A movement into (positive amount) or out of (negative amount) the stock of an item.</summary>
[Table("StorageTransactions")]
public partial class Storage3dTransaction : Entity3d, IDeletable
{
    [ObservableProperty] public partial Guid ItemId { get; set; }
    [ObservableProperty] public partial DateTimeOffset DateTime { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsAddition))] public partial double Amount { get; set; }
    [ObservableProperty] public partial Unit Unit { get; set; }
    [ObservableProperty] public partial bool IsDeleted { get; set; }

    public bool IsAddition => Amount >= 0;
}
