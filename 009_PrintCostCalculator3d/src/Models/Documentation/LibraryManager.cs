/*
 * Keeps one static list of library entries, each with a name, link, description and license, built
 * once when the class is first used.
 */
using TelmeNia.Shared.Core.Documentation;

namespace PrintCostCalculator3d.Models.Documentation;

/// <summary>
/// The libraries this build uses, as the About page lists them.
/// </summary>
public static class LibraryManager
{
    /// <summary>
    /// The getter-only property always returns the same list instance. Code that adds or removes
    /// entries changes what every later reader sees. The six entries are created once by the
    /// collection expression.
    /// </summary>
    public static List<LibraryInfo> List { get; } =
    [
        new() { Library = ".NET MAUI", LibraryUrl = "https://github.com/dotnet/maui", Description = "Cross-platform UI framework", License = "MIT" },
        new() { Library = "CommunityToolkit.Mvvm", LibraryUrl = "https://github.com/CommunityToolkit/dotnet", Description = "MVVM toolkit", License = "MIT" },
        new() { Library = "Newtonsoft.Json", LibraryUrl = "https://www.newtonsoft.com/json", Description = "JSON framework", License = "MIT" },
        new() { Library = "sqlite-net-pcl", LibraryUrl = "https://github.com/praeclarum/sqlite-net", Description = "SQLite database access", License = "MIT" },
        new() { Library = "PDFsharp", LibraryUrl = "https://www.pdfsharp.com", Description = "PDF export", License = "MIT" },
        new() { Library = "ClosedXML", LibraryUrl = "https://github.com/ClosedXML/ClosedXML", Description = "Excel export", License = "MIT" },
    ];
}
