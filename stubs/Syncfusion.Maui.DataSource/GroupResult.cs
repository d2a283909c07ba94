// Stand-in for the vendor's Syncfusion.Maui.DataSource.Extensions.GroupResult: one group of the view.
namespace Syncfusion.Maui.DataSource.Extensions;

/// <summary>A group of items sharing one key.</summary>
public class GroupResult
{
    public object? Key { get; set; }
    public List<object> Items { get; } = new();
    public int Count => Items.Count;
    public override string ToString() => Key?.ToString() ?? string.Empty;
}
