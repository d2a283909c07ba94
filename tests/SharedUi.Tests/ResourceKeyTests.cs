/*
 * Checks that every resource key the app's MAUI sources look up is defined. A key counts as
 * defined in the app's own XAML or in the merged shared theme dictionaries. The test scans each
 * .xaml and .cs file under the app's src folder and collects x:Key definitions. It also collects
 * lookups from markup extensions, helper calls with a string literal and Resources indexers. It
 * then expects the undefined keys to be exactly the listed set.
 */
using System.Text.RegularExpressions;

namespace SharedUi.Tests;

public class ResourceKeyTests
{
    /// <summary>Keys only the other-version template file Themes/ItemTemplates/ListViewItemTemplates.3.xaml looks up.</summary>
    static readonly string[] OtherVersionKeys = ["MaterialPricePerUnitConverter", "StringInvertColorConverter"];

    static string AppSources()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir is not null && !Directory.Exists(Path.Combine(dir.FullName, "009_PrintCostCalculator3d"))) dir = dir.Parent;
        return Path.Combine(dir!.FullName, "009_PrintCostCalculator3d", "src");
    }

    [Fact]
    public Task EveryResourceKeyThePagesLookUpIsInTheAppOrTheSharedDictionaries() => Ui.Run(() =>
    {
        HashSet<string> used = [], defined = [];
        foreach (var file in Directory.EnumerateFiles(AppSources(), "*.*", SearchOption.AllDirectories).Where(f => f.EndsWith(".xaml") || f.EndsWith(".cs")))
        {
            var text = File.ReadAllText(file);
            // The WinUI head and the WPF desktop version have their own resources.
            if (file.Contains($"{Path.DirectorySeparatorChar}WinUI{Path.DirectorySeparatorChar}") || text.Contains("System.Windows") || text.Contains("xaml/presentation")) continue;
            // For example, x:Key="CardStyle" yields CardStyle.
            defined.UnionWith(Regex.Matches(text, "x:Key=\"([^\"]+)\"").Select(m => m.Groups[1].Value));
            // Takes the key up to the first '}', space or comma, so {StaticResource Accent,
            // Mode=OneTime} yields Accent.
            used.UnionWith(Regex.Matches(text, @"\{(?:StaticResource|DynamicResource)\s+([^}\s,]+)").Select(m => m.Groups[1].Value));
            // Takes the first string-literal argument of the named helpers, with or without a
            // generic argument, so StyleOf<Label>("Title") yields Title.
            used.UnionWith(Regex.Matches(text, @"\b(?:FindResource|Resource|StyleOf|FindTemplateResource|GetResource|GetStaticResource|FindStaticResource|LookupStaticResource|GetTemplateResource|GetAppResource|FindStyle|GetStyle|TryGetValue)(?:<\w+>)?\(""([^""]+)""").Select(m => m.Groups[1].Value));
            used.UnionWith(Regex.Matches(text, @"Resources\[""([^""]+)""\]").Select(m => m.Groups[1].Value));
        }
        // Merging the four dictionaries into one lets a single TryGetValue search all of them.
        var shared = new ResourceDictionary();
        foreach (var dictionary in new ResourceDictionary[] { new TelmeNia.Shared.DefaultTheme(), new TelmeNia.Shared.Syncfusion.Fonts(), new TelmeNia.Shared.Syncfusion.Styles(), new TelmeNia.Shared.Syncfusion.Templates() })
            shared.MergedDictionaries.Add(dictionary);

        // Lower-case names are navigation query keys; DataTemplate.Custom.* are the app's own item templates.
        var missing = used.Where(k => char.IsUpper(k[0]) && !k.StartsWith("DataTemplate.Custom.") && !defined.Contains(k) && !shared.TryGetValue(k, out _)).Order();
        // The test fails both when a new key goes missing and when a listed key becomes defined.
        Assert.Equal(OtherVersionKeys.Order(), missing);
    });
}
