// Stand-in for the control vendor's BindingHelper (Syncfusion.Maui.Core.Internals): builds a typed binding whose value
// comes from a getter and which follows changes of the named property of the source.
using Microsoft.Maui.Controls.Internals;

namespace Syncfusion.Maui.Core.Internals;

public static class BindingHelper
{
    /// <summary>
    /// A binding that reads <paramref name="path"/> from the source (the binding context unless <paramref name="source"/>
    /// is given), writes back through <paramref name="setter"/> and updates when <paramref name="propertyName"/> changes
    /// ("." follows the source itself).
    /// </summary>
    public static BindingBase CreateBinding<TSource, TProperty>(string propertyName, Func<TSource, TProperty> path,
        Action<TSource, TProperty>? setter = null, BindingMode mode = BindingMode.Default, IValueConverter? converter = null,
        object? converterParameter = null, object? source = null)
    {
        var handlers = propertyName == "." ? Array.Empty<Tuple<Func<TSource, object?>, string>>()
            : new[] { Tuple.Create<Func<TSource, object?>, string>(s => s, propertyName) };
        return new TypedBinding<TSource, TProperty>(s => s is null ? (default!, false) : (path(s), true), setter, handlers!)
        {
            Mode = mode,
            Converter = converter,
            ConverterParameter = converterParameter,
            Source = source,
        };
    }
}
