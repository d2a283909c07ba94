// Stand-in for the vendor's Syncfusion.Maui.DataSource descriptors: SortDescriptor, GroupDescriptor and their enums.
namespace Syncfusion.Maui.DataSource;

/// <summary>Sort direction of a <see cref="SortDescriptor"/>.</summary>
public enum ListSortDirection { Ascending, Descending }

/// <summary>When the view re-evaluates sorting, grouping and filtering.</summary>
public enum LiveDataUpdateMode { Default, OnDataChanges }

/// <summary>Sorts the view by a property or by a comparer.</summary>
public class SortDescriptor
{
    public string? PropertyName { get; set; }
    public ListSortDirection Direction { get; set; }
    public IComparer<object>? Comparer { get; set; }
}

/// <summary>Groups the view by a property or by a key selector.</summary>
public class GroupDescriptor
{
    public string? PropertyName { get; set; }
    public Func<object, object>? KeySelector { get; set; }
}
