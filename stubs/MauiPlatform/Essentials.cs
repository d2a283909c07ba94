// Stands in for the device side of MAUI Essentials (Preferences, SecureStorage, FileSystem, AppInfo, VersionTracking,
// Connectivity, DeviceInfo, Clipboard, Browser, Launcher, Email, Share, FilePicker, MediaPicker): storage in files
// under the data folder, this machine's facts, and outside apps replaced by a record of what was asked of them.
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace MauiHost;

/// <summary>A JSON file holding one dictionary, read once and written after every change (whole: a reader never sees half a file).</summary>
sealed class JsonFile<T>(string path)
{
    public readonly Dictionary<string, T> Data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, T>>(File.ReadAllText(path)) ?? [] : [];
    public void Save()
    {
        string written = $"{path}.{Guid.NewGuid():N}.tmp";
        File.WriteAllText(written, JsonSerializer.Serialize(Data));
        File.Move(written, path, overwrite: true);
    }
}

sealed class HostPreferences(string folder) : IPreferences
{
    readonly JsonFile<Dictionary<string, JsonElement>> file = new(Path.Combine(folder, "preferences.json"));

    Dictionary<string, JsonElement> Set(string? sharedName)
    {
        string name = sharedName ?? string.Empty;
        if (!file.Data.TryGetValue(name, out Dictionary<string, JsonElement>? values))
            file.Data[name] = values = [];
        return values;
    }

    public bool ContainsKey(string key, string? sharedName = null) { lock (file) return Set(sharedName).ContainsKey(key); }
    public void Remove(string key, string? sharedName = null) { lock (file) { Set(sharedName).Remove(key); file.Save(); } }
    public void Clear(string? sharedName = null) { lock (file) { Set(sharedName).Clear(); file.Save(); } }

    /// <summary>
    /// Any value that JSON can hold is stored, whereas MAUI's Preferences accepts only a few simple
    /// types, such as strings, numbers, bools and DateTime, and throws NotSupportedException for
    /// the rest.
    /// </summary>
    public void Set<T>(string key, T value, string? sharedName = null)
    {
        if (value is null) { Remove(key, sharedName); return; }
        lock (file) { Set(sharedName)[key] = JsonSerializer.SerializeToElement(value); file.Save(); }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (file)
        {
            try { return Set(sharedName).TryGetValue(key, out JsonElement value) ? value.Deserialize<T>() ?? defaultValue : defaultValue; }
            catch (JsonException) { return defaultValue; }
        }
    }
}

/// <summary>Kept in a plain file in the data folder: this machine has no key store.</summary>
sealed class HostSecureStorage(string folder) : ISecureStorage
{
    readonly JsonFile<string> file = new(Path.Combine(folder, "securestorage.json"));
    public Task<string?> GetAsync(string key) { lock (file) return Task.FromResult(file.Data.GetValueOrDefault(key)); }
    public Task SetAsync(string key, string value) { lock (file) { file.Data[key] = value; file.Save(); } return Task.CompletedTask; }
    public bool Remove(string key) { lock (file) { bool removed = file.Data.Remove(key); file.Save(); return removed; } }
    public void RemoveAll() { lock (file) { file.Data.Clear(); file.Save(); } }
}

/// <summary>App data is the data folder; package files are the files beside the program.</summary>
sealed class HostFileSystem(string folder) : IFileSystem
{
    public string AppDataDirectory => folder;
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(folder, "Cache")).FullName;
    static string PackagePath(string name) => Path.Combine(AppContext.BaseDirectory, name.Replace('\\', Path.DirectorySeparatorChar));
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(PackagePath(filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));
}

/// <summary>The app's name and version come from its assembly.</summary>
sealed class HostAppInfo(Assembly app) : IAppInfo
{
    /// <summary>
    /// The package name is just the assembly name here, whereas MAUI reports the identifier of the
    /// installed app package.
    /// </summary>
    public string PackageName => Name;
    public string Name => app.GetName().Name ?? "app";
    public Version Version => app.GetName().Version ?? new Version(1, 0);
    public string VersionString => Version.ToString(3);
    public string BuildString => Math.Max(Version.Revision, 0).ToString();
    /// <summary>
    /// This value and the layout direction are fixed, whereas MAUI reads the theme and layout
    /// direction the system asks for.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Unspecified;
    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    public void ShowSettingsUI() => MauiPlatform.Write("settings UI: opened");
}

/// <summary>The versions and builds this data folder has seen, kept in the preferences.</summary>
sealed class HostVersionTracking : IVersionTracking
{
    const string Shared = "VersionTracking";
    readonly IPreferences preferences;
    readonly List<string> versions, builds;

    public HostVersionTracking(IPreferences preferences, IAppInfo info)
    {
        this.preferences = preferences;
        CurrentVersion = info.VersionString;
        CurrentBuild = info.BuildString;
        versions = Read("versions");
        builds = Read("builds");
        IsFirstLaunchEver = versions.Count == 0;
        IsFirstLaunchForCurrentVersion = !versions.Contains(CurrentVersion);
        IsFirstLaunchForCurrentBuild = !builds.Contains(CurrentBuild);
        PreviousVersion = Before(versions, CurrentVersion);
        PreviousBuild = Before(builds, CurrentBuild);
        if (IsFirstLaunchForCurrentVersion) versions.Add(CurrentVersion);
        if (IsFirstLaunchForCurrentBuild) builds.Add(CurrentBuild);
        preferences.Set("versions", string.Join('|', versions), Shared);
        preferences.Set("builds", string.Join('|', builds), Shared);
    }

    List<string> Read(string key) => [.. preferences.Get(key, string.Empty, Shared).Split('|', StringSplitOptions.RemoveEmptyEntries)];
    static string? Before(List<string> list, string current) => list.IndexOf(current) is var i && i > 0 ? list[i - 1] : i < 0 ? list.LastOrDefault() : null;

    public void Track() { }
    public bool IsFirstLaunchForVersion(string version) => CurrentVersion == version && IsFirstLaunchForCurrentVersion;
    public bool IsFirstLaunchForBuild(string build) => CurrentBuild == build && IsFirstLaunchForCurrentBuild;
    public bool IsFirstLaunchEver { get; }
    public bool IsFirstLaunchForCurrentVersion { get; }
    public bool IsFirstLaunchForCurrentBuild { get; }
    public string CurrentVersion { get; }
    public string CurrentBuild { get; }
    public string? PreviousVersion { get; }
    public string? PreviousBuild { get; }
    public string? FirstInstalledVersion => versions.FirstOrDefault();
    public string? FirstInstalledBuild => builds.FirstOrDefault();
    public IReadOnlyList<string> VersionHistory => versions;
    public IReadOnlyList<string> BuildHistory => builds;
}

/// <summary>This machine's network interfaces.</summary>
sealed class HostConnectivity : IConnectivity
{
    static IEnumerable<NetworkInterface> Up => NetworkInterface.GetAllNetworkInterfaces()
        .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
    public IEnumerable<ConnectionProfile> ConnectionProfiles => Up
        .Select(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi : n.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? ConnectionProfile.Ethernet : ConnectionProfile.Unknown)
        .Distinct().ToList();
    /// <summary>
    /// Any non-loopback interface that is up counts as Internet and none as Local, so None and
    /// ConstrainedInternet never come, while MAUI reports None when there is no connection.
    /// </summary>
    public NetworkAccess NetworkAccess => Up.Any() ? NetworkAccess.Internet : NetworkAccess.Local;
    /// <summary>Changes are not watched: the interfaces are read at each call.</summary>
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

/// <summary>This machine: a desktop.</summary>
sealed class HostDeviceInfo : IDeviceInfo
{
    /// <summary>
    /// Model gives the operating system's description and Manufacturer stays empty, whereas MAUI
    /// reports the device's model and maker.
    /// </summary>
    public string Model => RuntimeInformation.OSDescription;
    public string Manufacturer => string.Empty;
    public string Name => Environment.MachineName;
    public string VersionString => Environment.OSVersion.Version.ToString();
    public Version Version => Environment.OSVersion.Version;
    public DevicePlatform Platform => DevicePlatform.Create(OperatingSystem.IsWindows() ? "Windows" : OperatingSystem.IsMacOS() ? "macOS" : "Linux");
    public DeviceIdiom Idiom => DeviceIdiom.Desktop;
    public DeviceType DeviceType => DeviceType.Physical;
}

sealed class HostClipboard : IClipboard
{
    /// <summary>
    /// The text lives only in this object and never reaches or comes from the system clipboard,
    /// unlike MAUI's Clipboard.
    /// </summary>
    string? text;
    public bool HasText => !string.IsNullOrEmpty(text);
    public event EventHandler<EventArgs>? ClipboardContentChanged;
    public Task<string?> GetTextAsync() => Task.FromResult(text);
    public Task SetTextAsync(string? value)
    {
        text = value;
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}

/// <summary>Browser, launcher, e-mail and share: no outside app here, so each request is recorded in the platform log.</summary>
sealed class HostOutside : IBrowser, ILauncher, IEmail, IShare
{
    /// <summary>
    /// Every request succeeds with true after one log line, while MAUI opens a real browser, app,
    /// mail composer or share sheet and can report failure.
    /// </summary>
    static Task<bool> Record(string what) { MauiPlatform.Write(what); return Task.FromResult(true); }
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Record($"browser: {uri}");
    /// <summary>
    /// Always true, whereas MAUI's launcher asks the system whether any app can open the URI.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) => Record($"launcher: {uri}");
    public Task<bool> OpenAsync(OpenFileRequest request) => Record($"launcher: {request.File?.FullPath}");
    public Task<bool> TryOpenAsync(Uri uri) => Record($"launcher: {uri}");
    public bool IsComposeSupported => true;
    public Task ComposeAsync(EmailMessage message) => Record($"email: to {string.Join(", ", message?.To ?? [])}: {message?.Subject} ({message?.Attachments?.Count ?? 0} attachments)");
    public Task RequestAsync(ShareTextRequest request) => Record($"share: {request.Title} {request.Text} {request.Uri}");
    public Task RequestAsync(ShareFileRequest request) => Record($"share: {request.Title} {request.File?.FullPath}");
    public Task RequestAsync(ShareMultipleFilesRequest request) => Record($"share: {request.Title} {string.Join(", ", request.Files?.Select(f => f.FullPath) ?? [])}");
}

/// <summary>File and media pickers: the start program (or a test) answers with paths, several separated by the path separator.</summary>
sealed class HostPickers : IFilePicker, IMediaPicker
{
    static readonly Dictionary<string, string> Types = new(StringComparer.OrdinalIgnoreCase)
    { [".json"] = "application/json", [".txt"] = "text/plain", [".png"] = "image/png", [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".pdf"] = "application/pdf" };

    static async Task<List<FileResult>> Pick(string kind, string? title)
    {
        string? answer = await MauiPlatform.AskAsync(kind, title ?? "Pick a file", null);
        List<FileResult> files = [];
        foreach (string path in (answer ?? string.Empty).Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (File.Exists(path)) files.Add(MauiPlatform.PickedFile(Path.GetFullPath(path), Types.GetValueOrDefault(Path.GetExtension(path), "application/octet-stream")));
            else MauiPlatform.Write($"{kind}: no such file {path}");
        }
        return files;
    }

    public async Task<FileResult?> PickAsync(PickOptions? options = null) => (await Pick("file", options?.PickerTitle)).FirstOrDefault();
    public async Task<IEnumerable<FileResult?>> PickMultipleAsync(PickOptions? options = null) => await Pick("files", options?.PickerTitle);
    public bool IsCaptureSupported => false;
    public async Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null) => (await Pick("photo", options?.Title)).FirstOrDefault();
    public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions? options = null) => await Pick("photos", options?.Title);
    public async Task<FileResult?> PickVideoAsync(MediaPickerOptions? options = null) => (await Pick("video", options?.Title)).FirstOrDefault();
    public async Task<List<FileResult>> PickVideosAsync(MediaPickerOptions? options = null) => await Pick("videos", options?.Title);
    public Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null) => throw new FeatureNotSupportedException("No camera here.");
    public Task<FileResult?> CaptureVideoAsync(MediaPickerOptions? options = null) => throw new FeatureNotSupportedException("No camera here.");
}
