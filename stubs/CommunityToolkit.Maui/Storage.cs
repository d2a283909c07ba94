// Stands in for CommunityToolkit.Maui.Storage (FolderPicker, FileSaver): the choice of folder or file is asked
// through the platform stand-in; an empty answer takes the offered default, no answer cancels. Works on this machine's files.
// Also the platform stand-in's picked files, which only this assembly's name may open (Essentials' internals).
using CommunityToolkit.Maui.Core.Primitives;
using MauiHost;

namespace CommunityToolkit.Maui.Storage;

public sealed record FolderPickerResult(Folder? Folder, Exception? Exception)
{
    public bool IsSuccessful => Exception is null;
}

public sealed record FileSaverResult(string? FilePath, Exception? Exception)
{
    public bool IsSuccessful => Exception is null;
}

public interface IFolderPicker
{
    Task<FolderPickerResult> PickAsync(string initialPath, CancellationToken cancellationToken = default);
    Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default);
}

public interface IFileSaver
{
    Task<FileSaverResult> SaveAsync(string initialPath, string fileName, Stream stream, CancellationToken cancellationToken = default);
    Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default);
}

public static class FolderPicker
{
    public static IFolderPicker Default { get; } = new FolderPickerImplementation();
}

public static class FileSaver
{
    public static IFileSaver Default { get; } = new FileSaverImplementation();
}

/// <summary>Where files go unless the user says otherwise: Documents in the app's data folder.</summary>
static class Places
{
    public static string Documents => Path.Combine(FileSystem.Current.AppDataDirectory, "Documents");
}

sealed class FolderPickerImplementation : IFolderPicker
{
    public async Task<FolderPickerResult> PickAsync(string initialPath, CancellationToken cancellationToken = default)
    {
        string? path = await MauiPlatform.AskAsync("folder", "Pick a folder", initialPath);
        cancellationToken.ThrowIfCancellationRequested();
        if (path is null) return new(null, new OperationCanceledException("No folder was picked."));
        path = Path.GetFullPath(path.Length == 0 ? initialPath : path);
        return Directory.Exists(path)
            ? new(new Folder(path, new DirectoryInfo(path).Name), null)
            : new(null, new DirectoryNotFoundException($"No folder {path}."));
    }

    public Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default) =>
        PickAsync(Directory.CreateDirectory(Places.Documents).FullName, cancellationToken);
}

/// <summary>A file the platform stand-in's pickers return, opened as on a device (Essentials opens its internals to this assembly's name).</summary>
sealed class PickedFile(string fullPath, string contentType) : FileResult(fullPath, contentType)
{
    internal override Task<Stream> PlatformOpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
}

sealed class FileSaverImplementation : IFileSaver
{
    public async Task<FileSaverResult> SaveAsync(string initialPath, string fileName, Stream stream, CancellationToken cancellationToken = default)
    {
        string offered = Path.Combine(Places.Documents, initialPath, fileName);
        string? answer = await MauiPlatform.AskAsync("save", $"Save {fileName}", offered);
        if (answer is null) return new(null, new OperationCanceledException("The file was not saved."));
        string path = Path.GetFullPath(answer.Length == 0 ? offered : Directory.Exists(answer) ? Path.Combine(answer, fileName) : answer);
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            await using FileStream file = File.Create(path);
            await stream.CopyToAsync(file, cancellationToken);
            return new(path, null);
        }
        catch (Exception exc) when (exc is IOException or UnauthorizedAccessException)
        {
            return new(null, exc);
        }
    }

    public Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default) =>
        SaveAsync(string.Empty, fileName, stream, cancellationToken);
}
