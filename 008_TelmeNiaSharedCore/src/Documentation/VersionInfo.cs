using System.Collections.ObjectModel;

namespace TelmeNia.Shared.Core.Documentation
{
    /// <summary>
    /// The changes of one app version.
    /// </summary>
    public class VersionInfo
    {
        public string Version { get; set; } = string.Empty;
        public ObservableCollection<ChangeInfo> Changes { get; set; } = [];
    }

    public class ChangeInfo(string changelog, ChangelogType type)
    {
        public string Changelog { get; set; } = changelog;
        public ChangelogType Type { get; set; } = type;
    }

    public enum ChangelogType
    {
        New,
        Improved,
        Changed,
        Updated,
        BugFix,
    }

    /// <summary>
    /// A third-party library named on the about page.
    /// </summary>
    public class LibraryInfo
    {
        public string Library { get; set; } = string.Empty;
        public string LibraryUrl { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string License { get; set; } = string.Empty;
    }

    /// <summary>
    /// A resource (icons, fonts, images) named on the about page.
    /// </summary>
    public class ResourceInfo
    {
        public string Resource { get; set; } = string.Empty;
        public string ResourceUrl { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }

    /// <summary>
    /// A feature only the Pro version has.
    /// </summary>
    public class ProVersionFeature
    {
        public string Feature { get; set; } = string.Empty;
    }
}

namespace TelmeNia.Shared.Core.Documentation
{
    /// <summary>
    /// One step of the quick-start tutorial (the app builds no steps yet, so it reads no member).
    /// </summary>
    public class TutorialStep { }
}
