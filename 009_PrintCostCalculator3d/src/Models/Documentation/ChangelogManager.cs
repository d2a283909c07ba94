/*
 * Holds the app's release history as an in-code list of versions, each with typed change entries
 * whose text comes from localized resources. The lookup helpers read that list to filter by
 * version string, list the distinct version strings, or map each version to its change collection.
 * A separate helper turns a change type into a localized label. No state is kept between calls,
 * because every access rebuilds the list.
 */
using TelmeNia.Shared.Core.Documentation;
using TelmeNia.Shared.Core.Enums;
using PrintCostCalculator3d.Resources.Localization;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.Models.Documentation;
public static class ChangelogManager
{
    public const string ChangelogBaseUrl = @"https://calculator-vendor.example/3d-druckkosten-kalkulator-nxg/changelog/";


    /// <summary>
    /// Expression-bodied, so every read builds a new list of new VersionInfo and ChangeInfo
    /// objects; changes made to a returned list are gone on the next read.
    /// </summary>
    public static List<VersionInfo> VersionInfos =>
    [
        new VersionInfo()
        {
            Version = "0.0.1.0",
            Changes =
            [
                new ChangeInfo(Changelog.v001_InitialRelease, ChangelogType.New),
            ]
        },
        new VersionInfo()
        {
            Version = "0.0.2.0",
            Changes =
            [
                new ChangeInfo(Changelog.v002_EnabledAppCenterForAlpha, ChangelogType.New),
                new ChangeInfo(Changelog.v002_EnabledLogoSelectionForExport, ChangelogType.New),

                new ChangeInfo(Changelog.v002_ImprovedPrintJobInfoModalPage, ChangelogType.Improved),

                new ChangeInfo(Changelog.v002_UpdatedDataBaseAndLogPathes, ChangelogType.Changed),

                new ChangeInfo(Changelog.v002_UpdatedDependencies, ChangelogType.Updated),

                new ChangeInfo(Changelog.v002_FixedBackgroundExceptions, ChangelogType.BugFix),
                new ChangeInfo(Changelog.v002_FixedItemTemplatesCutOff, ChangelogType.BugFix),
                new ChangeInfo(Changelog.v002_FixedLinkerProblemsOnIOS, ChangelogType.BugFix),
                new ChangeInfo(Changelog.v002_FixWelcomeModalPageProLicenseOnAlpha, ChangelogType.BugFix),
                new ChangeInfo(Changelog.v002_SecureSettingsNotSaved, ChangelogType.BugFix),
                new ChangeInfo(Changelog.v002_SelectedCalculationNotUpdated, ChangelogType.BugFix),
            ]
        },
    ];

    public static List<VersionInfo> GetChangesForVersion(Version version) => GetChangesForVersion(version.ToString());
    /// <summary>
    /// Exact, case-sensitive string match; returns an empty list when no version matches.
    /// </summary>
    public static List<VersionInfo> GetChangesForVersion(string version) => VersionInfos?.Where(x => x.Version == version)?.ToList() ?? [];
    public static List<string> GetAllVersionStrings() => VersionInfos?.Select(changelog => changelog.Version).Distinct().ToList() ?? [];
    public static Dictionary<string, ObservableCollection<ChangeInfo>> GetVersionsAsDictionary()
    {
        // The Dictionary constructor throws ArgumentException if two entries share a Version
        // string.
        return new(VersionInfos.Select(info => new KeyValuePair<string, ObservableCollection<ChangeInfo>>(info.Version, info.Changes)));
    }
    public static string GetLocalizedChangelogType(ChangelogType type)
    {
        // Starts with the enum name so values the switch doesn't cover fall back to it.
        string name = type.ToString();
        switch (type)
        {
            case ChangelogType.BugFix:
                name = Strings.BugFix;
                break;
            case ChangelogType.New:
                name = Strings.New;
                break;
            case ChangelogType.Changed:
                name = Strings.Changed;
                break;
            case ChangelogType.Updated:
                name = Strings.Updated;
                break;
            case ChangelogType.Improved:
                name = Strings.Improved;
                break;
        }
        return name;
    }
}
