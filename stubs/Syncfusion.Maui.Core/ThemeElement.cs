// Stand-in for the control vendor's theme support (Syncfusion.Maui.Themes): IThemeElement, IParentThemeElement and
// ThemeElement, which gives a control the resource dictionary of its theme so its dynamic resources resolve.
namespace Syncfusion.Maui.Themes;

/// <summary>An element whose look comes from a theme.</summary>
public interface IThemeElement
{
    void OnControlThemeChanged(string oldTheme, string newTheme);
    void OnCommonThemeChanged(string oldTheme, string newTheme);
}

/// <summary>A control that brings its own theme dictionary (default styles).</summary>
public interface IParentThemeElement : IThemeElement
{
    ResourceDictionary GetThemeDictionary();
}

public static class ThemeElement
{
    /// <summary>
    /// Merges the theme resources into the element: the application's dictionary stored under
    /// <paramref name="controlKey"/> (if any) and, for a control, its own <see cref="IParentThemeElement.GetThemeDictionary"/>.
    /// An element without resources of its own (a style object) resolves through its parent control.
    /// </summary>
    public static void InitializeThemeResources(this Element element, string controlKey)
    {
        if (element is not VisualElement visual)
            return;
        if (Application.Current?.Resources.TryGetValue(controlKey, out var value) == true && value is ResourceDictionary appTheme)
            visual.Resources.MergedDictionaries.Add(appTheme);
        if (element is IParentThemeElement parent && parent.GetThemeDictionary() is { } own)
            visual.Resources.MergedDictionaries.Add(own);
    }
}
