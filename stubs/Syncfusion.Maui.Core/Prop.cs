// Part of the stand-in for the control vendor's base library (Syncfusion.Maui.Core): a short way for the stand-in
// controls to declare their bindable properties, the vendor's XAML namespace, and the builder hook
// ConfigureSyncfusionCore (Syncfusion.Maui.Core.Hosting).
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Core")]

namespace Syncfusion.Maui.Core
{
    /// <summary>Declares a bindable property of <typeparamref name="TOwner"/> with a typed change callback.</summary>
    internal static class Prop
    {
        internal static BindableProperty Of<TOwner, T>(string name, T defaultValue = default!, BindingMode mode = BindingMode.OneWay,
            Action<TOwner, T, T>? changed = null, Func<TOwner, T, T>? coerce = null) where TOwner : BindableObject
            => BindableProperty.Create(name, typeof(T), typeof(TOwner), defaultValue, mode,
                propertyChanged: changed is null ? null : (b, o, n) => changed((TOwner)b, (T)o!, (T)n!),
                coerceValue: coerce is null ? null : (b, v) => coerce((TOwner)b, (T)v!));
    }
}

namespace Syncfusion.Maui.Core.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Sets the app up for the vendor's controls. The stand-in controls are built from MAUI views that need no
        /// handlers of their own, so there is nothing to register.
        /// </summary>
        public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
    }
}

namespace Syncfusion.Maui.Core
{
    /// <summary>A collection whose elements are logical children of <paramref name="owner"/> (binding context, resources).</summary>
    internal class ElementCollection<T>(Element owner, Action? changed = null) : System.Collections.ObjectModel.ObservableCollection<T> where T : Element
    {
        protected override void InsertItem(int index, T item)
        {
            owner.AddLogicalChild(item);
            base.InsertItem(index, item);
            changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            owner.RemoveLogicalChild(this[index]);
            base.RemoveItem(index);
            changed?.Invoke();
        }

        protected override void SetItem(int index, T item)
        {
            owner.RemoveLogicalChild(this[index]);
            owner.AddLogicalChild(item);
            base.SetItem(index, item);
            changed?.Invoke();
        }

        protected override void ClearItems()
        {
            foreach (var item in this) owner.RemoveLogicalChild(item);
            base.ClearItems();
            changed?.Invoke();
        }
    }
}
