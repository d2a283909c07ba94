namespace TelmeNia.Shared.Core.Utilities
{
    /// <summary>
    /// Extensions of lists.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Splits <paramref name="source"/> into consecutive parts of <paramref name="size"/> elements (the last may be shorter).
        /// </summary>
        public static IEnumerable<List<T>> Split<T>(this List<T> source, int size)
        {
            for (int i = 0; i < source.Count; i += size)
                yield return source.GetRange(i, Math.Min(size, source.Count - i));
        }
    }
}
