using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;

namespace TelmeNia.Shared.Core.Utilities
{
    /// <summary>
    /// Saving, picking and opening files through the platform's dialogs.
    /// </summary>
    public static class FileHelper
    {
        /// <param name="initialPath">The folder the save dialog starts in; <see langword="null"/> = the platform's choice.</param>
        public static Task<FileSaverResult> SaveFileAsync(IFileSaver saver, string fileName, Stream stream, string? initialPath = null)
            => string.IsNullOrEmpty(initialPath) ? saver.SaveAsync(fileName, stream) : saver.SaveAsync(initialPath, fileName, stream);

        public static Task<bool> ShowFileAsync(ILauncher launcher, OpenFileRequest request) => launcher.OpenAsync(request);

        public static Task<FileResult?> OpenFileAsync(IFilePicker picker, string title) => picker.PickAsync(new PickOptions { PickerTitle = title });

        /// <summary>
        /// Saves the file and then opens it (<paramref name="contentType"/> tells the platform
        /// which app). <see langword="true"/> when the file was saved.
        /// </summary>
        public static async Task<bool> SaveAndShowFileAsync(IFileSaver saver, string fileName, Stream stream, ILauncher launcher, string openFileTitle, string? initialPath = null, string contentType = "application/octet-stream")
        {
            FileSaverResult result = await SaveFileAsync(saver, fileName, stream, initialPath);
            if (!result.IsSuccessful || result.FilePath is null)
                return false;
            await ShowFileAsync(launcher, new OpenFileRequest { Title = openFileTitle, File = new ReadOnlyFile(result.FilePath, contentType) });
            return true;
        }
    }

    public static class ToastManager
    {
        public static Task ShowToastNotificationAsync(string message, ToastDuration duration = ToastDuration.Short, double fontSize = 14, CancellationTokenSource? cts = null)
            => Toast.Make(message, duration, fontSize).Show(cts?.Token ?? default);
    }
}
