/*
 * Builds the list item template for Klipper files and opens the thumbnail or remote URL of
 * whichever file item was tapped. The bound item is reached by walking from the gesture recognizer
 * up to a Button and its Grid, and the Grid's BindingContext type decides the branch. Browser and
 * launcher work is queued on the main thread, and the thumbnail bytes are cleared afterwards. A
 * Klipper file with no thumbnail bytes is downloaded first, and the completion callback re-enters
 * OpenFile.
 */
using TelmeNia.API.Moonraker.Models;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using System;
using System.IO;
using System.Threading.Tasks;
using TelmeNia.API.Print3dServer.Core.Interfaces;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    /// <summary>
    /// The Grid has an auto-width column for the thumbnail and a star column holding a vertical
    /// stack of file name, estimated print time and modified value, each bound through a typed
    /// lambda on KlipperFile.
    /// </summary>
    private static DataTemplate CreateKlipperFileItemTemplate()
    {
        return new DataTemplate(() =>
        {
            Image thumbnail = new();
            // The bound value is a byte array, so the converter turns the raw image bytes into an
            // ImageSource.
            thumbnail.SetBinding(Image.SourceProperty, static (KlipperFile file) => file.Image, converter: new ByteArrayToImageSourceConverter());

            Label fileName = new();
            fileName.SetBinding(Label.TextProperty, static (KlipperFile file) => file.FileName);

            Label estimatedPrintTime = new();
            // The null-conditional yields null instead of throwing when Meta is not set.
            estimatedPrintTime.SetBinding(Label.TextProperty, static (KlipperFile file) => file.Meta?.EstimatedPrintTime);

            Label modified = new();
            modified.SetBinding(Label.TextProperty, static (KlipperFile file) => file.Modified);

            Grid grid = new()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                },
            };
            grid.Add(thumbnail, 0, 0);
            grid.Add(new VerticalStackLayout { Children = { fileName, estimatedPrintTime, modified } }, 1, 0);
            return grid;
        });
    }

    /// <summary>
    /// Exceptions raised while resolving the item and queueing work are caught and ignored by the
    /// surrounding try.
    /// </summary>
    private void OpenFile()
    {
        try
        {
            object? btn = this.ClickTapGestureRecognizer.Parent;

            // Any other parent chain, for example a recognizer not attached to a Button inside a
            // Grid, ends the call with no effect.
            if (btn is not Microsoft.Maui.Controls.Button button || button.Parent is not Microsoft.Maui.Controls.Grid grid)
            {
                return;
            }

            if (grid.BindingContext is KlipperFile file)
            {
                // Bytes present means the file can be opened now; an empty or null array takes the
                // download branch instead.
                if (file.Image is not null && file.Image.Length > 0)
                {
                    // The returned task is discarded, so OpenFile returns before the browser or
                    // launcher call finishes.
                    _ = MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        Uri? url = file.GetUrl();
                        if (url is not null)
                        {
                            // A URL the platform can open goes to the browser; otherwise the bytes
                            // are written under app data and opened as a read-only file.
                            if (await Launcher.CanOpenAsync(url))
                            {
                                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                            }
                            else
                            {
                                string filePath = GetAppDataFilePath(file.FileName);
                                System.IO.File.WriteAllBytes(filePath, file.Image);
                                await Launcher.OpenAsync(new OpenFileRequest(file.FileName, new ReadOnlyFile(filePath)));
                            }
                        }
                        // Cleared on every path, including a null URL, so the next tap downloads
                        // the thumbnail again.
                        file.Image = null;
                    });
                }
                else
                {
                    // The download runs on the thread pool; its completed callback calls OpenFile
                    // again, which then re-checks Image.
                    Task.Run(() => file.DownloadThumbnailAsync(
                        DownloadThumbnailAsyncCompleted,
                        DownloadThumbnailAsyncFailed,
                        DownloadThumbnailAsyncProgressChanged));
                }
                // Returning here keeps a KlipperFile from reaching the later type checks.
                return;
            }

            if (grid.BindingContext is BaseGcodeFileClass file2)
            {
                _ = MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (file2.IsThumbnailAvailable())
                    {
                        string filePath = GetAppDataFilePath(file2.FileName);
                        // The null-forgiving access relies on IsThumbnailAvailable having returned
                        // true just before.
                        System.IO.File.WriteAllBytes(filePath, file2.Thumbnail!);
                        file2.Thumbnail = null;
                        await Launcher.OpenAsync(new OpenFileRequest(file2.FileName, new ReadOnlyFile(filePath)));
                    }
                    else
                    {
                        // A missing localized message falls back to an empty string.
                        await App.Current!.CurrentPage!.DisplayAlert(
                            "pcc3d",
                            "PCC3D_HistoryManager_ErrorLoadingThumbnail".Localize() ?? "",
                            "PCC3D_Generic_Close".Localize());
                    }
                });
            }
            else if (grid.BindingContext is GcodeFile file3)
            {
                _ = MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    Uri? url = file3.PrintFileInfo.GetUrl();
                    if (url is not null)
                    {
                        if (await Launcher.CanOpenAsync(url))
                        {
                            await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                        }
                        else if (file3 is PlaceholderGcodeFile file31)
                        {
                            string filePath = GetAppDataFilePath(file31.FileName);
                            System.IO.File.WriteAllBytes(filePath, file31.Thumbnail!);
                            await Launcher.OpenAsync(new OpenFileRequest(file31.FileName, new ReadOnlyFile(filePath)));
                            file31.Thumbnail = null;
                        }
                        else if (file3.PrintFileInfo.Thumbnail is not null && file3._tempOpenPath is not null)
                        {
                            System.IO.File.WriteAllBytes(file3._tempOpenPath, file3.PrintFileInfo.Thumbnail);
                            await Launcher.OpenAsync(new OpenFileRequest(file3._tempOpenPath, new ReadOnlyFile(file3._tempOpenPath)));
                        }
                    }
                    // Cleared after every branch, including when no URL was found.
                    file3.PrintFileInfo.Thumbnail = null;
                });
            }
        }
        catch { }
    }

    /// <summary>
    /// Resolves fileName under the app data directory and rejects any result outside it. For
    /// example, "part.gcode" resolves to &lt;base&gt;/part.gcode and is returned. "../x" resolves
    /// above the base and throws. A rooted name also fails, since Path.Combine then returns it
    /// unchanged.
    /// </summary>
    private static string GetAppDataFilePath(string fileName)
    {
        string baseDir = Path.GetFullPath(FileSystem.AppDataDirectory);
        string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
        // The trailing separator keeps a sibling folder such as <base>Other from passing the
        // ordinal prefix test.
        string prefix = Path.EndsInDirectorySeparator(baseDir) ? baseDir : baseDir + Path.DirectorySeparatorChar;
        if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
        {
            throw new UnauthorizedAccessException($"The file name '{fileName}' points outside of the app data directory.");
        }
        return fullPath;
    }

    private void DownloadThumbnailAsyncProgressChanged(System.Double arg1, FileDownloadProgressChangedEventArgs arg2)
    {
    }

    private void DownloadThumbnailAsyncFailed(FileDownloadFailedEventArgs obj)
    {
        System.Diagnostics.Debugger.Break();
    }

    /// <summary>
    /// Re-entering OpenFile re-resolves the tapped item through the same recognizer.
    /// </summary>
    private void DownloadThumbnailAsyncCompleted(FileDownloadCompletedEventArgs obj)
    {
        this.OpenFile();
    }

}
