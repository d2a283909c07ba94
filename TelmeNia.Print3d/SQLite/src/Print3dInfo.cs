namespace TelmeNia.Print3d.SQLite;

/// <summary>A print job of a calculation: a file with its quantity, the printer, the materials and the items used.</summary>
[Table("PrintInfos")]
public partial class Print3dInfo : CalculationItem
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty, Ignore] public partial File3dUsage? FileUsage { get; set; }
    [ObservableProperty, Ignore] public partial Printer3d? Printer { get; set; }
    /// <summary>The materials with their shares (fractions that add up to 1).</summary>
    [ObservableProperty, Ignore] public partial List<Material3dUsage> Materials { get; set; } = [];
    /// <summary>Items used per printed piece.</summary>
    [ObservableProperty, Ignore] public partial List<Item3dUsage> Items { get; set; } = [];
}

/// <summary>A file used in a print job, with the quantity printed.</summary>
[Table("FileUsages")]
public partial class File3dUsage : Entity3d
{
    [ObservableProperty, Ignore] public partial File3d? File { get; set; }
    [ObservableProperty] public partial Guid FileId { get; set; }
    partial void OnFileChanged(File3d? value) => FileId = value?.Id ?? Guid.Empty;
    [ObservableProperty] public partial int Quantity { get; set; } = 1;
    /// <summary>When on, the file's print time counts once per piece (one piece per print).</summary>
    [ObservableProperty] public partial bool MultiplyPrintTimeWithQuantity { get; set; } = true;
}

/// <summary>A print file: its volume (cm³), weight and print time (hours).</summary>
[Table("Files")]
public partial class File3d : Entity3d, IDeletable
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial string FileName { get; set; } = string.Empty;
    [ObservableProperty] public partial string FilePath { get; set; } = string.Empty;
    /// <summary>Volume in cm³.</summary>
    [ObservableProperty] public partial double Volume { get; set; }
    [ObservableProperty, Ignore] public partial File3dWeight? Weight { get; set; }
    /// <summary>Print time in hours.</summary>
    [ObservableProperty] public partial double PrintTime { get; set; }
    /// <summary>The thumbnail (image file bytes).</summary>
    [ObservableProperty] public partial byte[] Image { get; set; } = [];
    [ObservableProperty] public partial bool IsDeleted { get; set; }
}

/// <summary>The weight of a file in a unit.</summary>
public partial class File3dWeight : ObservableObject
{
    public File3dWeight() { }
    public File3dWeight(double weight, Unit unit) { Weight = weight; Unit = unit; }

    [ObservableProperty] public partial double Weight { get; set; }
    [ObservableProperty] public partial Unit Unit { get; set; } = Unit.Gram;
}

/// <summary>A G-code file waiting in the processing queue.</summary>
public partial class PrintFileProcessingInfo : ObservableObject
{
    [ObservableProperty] public partial string? FileName { get; set; }
    [ObservableProperty] public partial string? FilePath { get; set; }
    /// <summary>Reading progress in percent.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsDone))] public partial int Progress { get; set; }
    public bool IsDone => Progress >= 100;
}
