// Stand-in for the control vendor's LocalizationResourceAccessor (Syncfusion.Maui.Core.Localization): keeps the
// resource managers of the controls' default texts and of the app's own, and looks texts up in them.
using System.Globalization;
using System.Resources;

namespace Syncfusion.Maui.Core.Localization;

public static class LocalizationResourceAccessor
{
    static readonly Dictionary<string, ResourceManager> defaults = new();

    /// <summary>The app's own resources for the controls' texts; looked up before the defaults.</summary>
    public static ResourceManager? ResourceManager { get; set; }

    /// <summary>Registers the default resources <paramref name="baseName"/> held by <paramref name="controlType"/>'s assembly.</summary>
    public static void InitializeDefaultResource(string baseName, Type controlType)
    {
        lock (defaults)
            defaults.TryAdd(baseName, new ResourceManager(baseName, controlType.Assembly));
    }

    /// <summary>The text for <paramref name="key"/> in the current UI culture: the app's first, then the default
    /// resources registered under <paramref name="baseName"/>; null when neither has it.</summary>
    public static string? GetString(string baseName, string key)
    {
        ResourceManager? fallback;
        lock (defaults)
            defaults.TryGetValue(baseName, out fallback);
        return Lookup(ResourceManager, key) ?? Lookup(fallback, key);
    }

    static string? Lookup(ResourceManager? manager, string key)
    {
        try { return manager?.GetString(key, CultureInfo.CurrentUICulture); }
        catch (MissingManifestResourceException) { return null; }
    }
}
