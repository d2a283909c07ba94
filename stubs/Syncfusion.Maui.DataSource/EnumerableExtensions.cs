// Stand-in for the vendor's Syncfusion.Maui.Data enumerable helpers (ForEach).
namespace Syncfusion.Maui.Data;

public static class EnumerableExtensions
{
    /// <summary>Runs the action on each item.</summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source.ToList()) action(item);
    }
}
