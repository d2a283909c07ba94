/*
 * Runs a modal page that parses a queue of print files and turns each result into a saved File3d
 * record. Navigation hands in the queue and an autostart flag, and parsing starts from OnAppearing
 * or the ProcessQueue command. Files are parsed in batches of four on pool threads, and each one
 * reports progress to its queue entry on the UI thread. Parsed results go through a bounded
 * channel to a single listener, which moves each file from Queue to ProcessedFiles and stores it
 * in the database. UseSelectedItem then navigates back carrying ProcessedFiles.
 */
namespace PrintCostCalculator3d.ViewModels.Modals;

using TelmeNia.Parser.Gcode;
using TelmeNia.Parser.Gcode.Slicer;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using Syncfusion.Maui.DataSource;
using System.Collections.ObjectModel;
using System.Threading.Channels;
using static TelmeNia.Parser.Gcode.GcodeParser;

public partial class ProcessPrintFilesModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Methods
    /// <summary>
    /// Reads navigation parameters. "autostart" is applied only when it holds a bool, and "queue"
    /// only when it is an ObservableCollection of PrintFileProcessingInfo; anything else under
    /// those keys leaves the current value in place. Assigning Queue re-evaluates
    /// ProcessQueueCommand through its NotifyCanExecuteChangedFor attribute.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("autostart", out object? prop) && prop is bool autostart)
        {
            AutoStartProcessing = autostart;
            OnPropertyChanged(nameof(AutoStartProcessing));
        }

        if (query.TryGetValue("queue", out object? queueObj))
        {
            if (queueObj is ObservableCollection<PrintFileProcessingInfo> files)
            {
                Queue = files;
                OnPropertyChanged(nameof(Queue));
            }
        }
    }
    public ProcessPrintFilesModalPageViewModel(
        IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        // The handler keeps HasProcessedFiles in step with the count of the collection created at
        // field initialisation, and that flag enables or disables UseSelectedItemCommand.
        ProcessedFiles.CollectionChanged += ProcessedFiles_CollectionChanged;
    }

    ~ProcessPrintFilesModalPageViewModel()
    {
        ProcessedFiles.CollectionChanged -= ProcessedFiles_CollectionChanged;
    }

    void ProcessedFiles_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        HasProcessedFiles = ProcessedFiles?.Count > 0;
    }


    [RelayCommand]
    Task GoBack()
    {
        return Back();
    }

    /// <summary>
    /// Re-queried whenever HasProcessedFiles changes, so the command stays disabled until the
    /// listener has added at least one file.
    /// </summary>
    bool UseSelectedItemCommand_CanExcecute()
    {
        return HasProcessedFiles;
    }
    /// <summary>
    /// Goes back passing ProcessedFiles under the key "files", or plainly goes back when nothing
    /// was processed. Busy is cleared after the try block, so it resets even when navigation
    /// throws.
    /// </summary>
    [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
    async Task UseSelectedItem()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            if (ProcessedFiles?.Count > 0)
            {
                await NavigationManager.ShellNavigator.Instance.GoBackAsync(
                    new Dictionary<string, object>
                    {
                    { "files", ProcessedFiles},
                    });
            }
            else await GoBack();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    bool ProcessQueueCommand_CanExcecute()
    {
        return Queue?.Count > 0;
    }
    [RelayCommand(CanExecute = nameof(ProcessQueueCommand_CanExcecute))]
    async Task ProcessQueue()
    {
        try
        {
            // Resets the progress counters on the UI thread before any file work starts, so bound
            // controls show a fresh run.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                OverallProgress = 0;
                IsProcessing = true;
                FilesDone = 0;
                FilesCount = 0;
            });
            // WriteAsync waits while 100 results are unread, so parsers pause instead of buffering
            // without limit.
            int channelSize = 100; // buffer up to 100 items before blocking
            var channel = Channel.CreateBounded<Gcode>(channelSize);
            var reader = channel.Reader;
            var writer = channel.Writer;
            // The listener is started before any writer and is not awaited, so results are
            // consumed as soon as they arrive while the batches continue.
            _ = Task.Run(() => ListenToGcodeChannel(channel.Reader));
            Cts = new CancellationTokenSource();
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                FilesCount = Queue?.Count ?? 0;
            });
            // One slot per file, keyed by ProcessOrder and starting at 0; for example, 6 files
            // give keys 0 to 5.
            Dictionary<int, int> overallProgress = [];
            for (int i = 0; i < FilesCount; i++)
            {
                overallProgress.Add(i, 0);
            }
            IProgress<int> overallProg =
                new Progress<int>(p =>
                {
                });

            int batchSize = 4;
            // ToList snapshots the queue, so the listener removing finished entries from Queue
            // does not disturb this iteration.
            var filesList = Queue.ToList().Split(batchSize).ToList();

                // Process the files in batches
                for (int p=0; p < filesList.Count; p ++)
                {
                var files = filesList[p];
                var tasks = new List<Task>();
                for (int i = 0; i < files.Count; i++)
                {
                    var file = files[i];
                    // ProcessOrder is the file's index across all batches; with a batch size of 4,
                    // batch p=1 and position i=2 give 6.
                    var gc = new Gcode(file.FilePath)
                    {
                        ProcessOrder = i + (p * batchSize),
                    };
                    tasks.Add(Task.Run(async () =>
                    {
                        try
                        {
                            // A Progress<T> built inside Task.Run has no synchronization context,
                            // so its callbacks run on pool threads; that is why the dictionary and
                            // file updates are dispatched to the UI thread.
                            IProgress<int> progress =
                                new Progress<int>(percent =>
                                {
                                    gc.Progress = percent;
                                    if (overallProgress.ContainsKey(gc.ProcessOrder))
                                    {
                                        lock (Lock)
                                        {
                                            DispatchManager.Instance.Dispatch(() =>
                                            {
                                                // Writes the slot only when ProcessOrder is below
                                                // the number of slots created for this run.
                                                if (overallProgress.Count > gc.ProcessOrder)
                                                {
                                                    overallProgress[gc.ProcessOrder] = percent;
                                                    var fileInfo = files.FirstOrDefault(f => f?.FileName == gc.FileName);
                                                    if (fileInfo != null)
                                                    {
                                                        // Throttles UI updates. A move from 40 to 44 is
                                                        // skipped, while a move from 40 to 46 is written.
                                                        if (Math.Abs(fileInfo.Progress - percent) > 5)
                                                            fileInfo.Progress = percent;
                                                    }
                                                }
                                                _ = overallProgress.Sum(pair => pair.Value) / FilesCount;
                                            });
                                        }
                                    }
                                });
                            // The parser gets the cancellation token, the comment flag and the
                            // slicer configuration. When exactly one file is queued, it reports to
                            // overallProg instead of the per-file reporter. The returned Gcode
                            // replaces gc.
                            gc = await Instance.FromGcodeAsync(gc, FilesCount == 1 ? overallProg : progress, Cts.Token, ReadCommentsIfSupported, SlicerConfig);
                            // After a cancellation the result is dropped, so neither the listener
                            // nor FilesDone sees it.
                            if (Cts.Token.IsCancellationRequested)
                                return;
                            if (gc != null)
                            {
                                // This can wait while the channel is full. FilesDone is
                                // incremented only after the result is queued.
                                await writer.WriteAsync(gc);
                                await DispatchManager.Instance.DispatchAsync(() =>
                                {
                                    FilesDone++;
                                });
                            }
                        }
                        catch (Exception exc)
                        {
                            // The catch is per file, so one failing file neither faults WhenAll
                            // nor stops the rest of its batch.
                            EventManager.Instance.LogError(exc);
                        }
                    }));
                }
                // The next batch starts only when every file of this one has finished.
                await Task.WhenAll(tasks);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc); 
        }
        // This runs after the try block, so the flags reset even when setup threw.
        DispatchManager.Instance.Dispatch(() =>
        {
            IsRefreshing = false;
            IsProcessing = false;
        });
    }
    void IncrementFilesDone()
    {
        FilesDone++;
    }
    /// <summary>
    /// Static, so every instance of this view model shares the same lock.
    /// </summary>
    static readonly object Lock = new();

    /// <summary>
    /// Drains the channel. WaitToReadAsync waits until data is available, and the inner TryRead
    /// loop empties everything buffered. Items that are not Gcode are skipped.
    /// </summary>
    async Task ListenToGcodeChannel<T>(ChannelReader<T> reader)
    {
        while (await reader.WaitToReadAsync())
        {
            while (reader.TryRead(out T? item))
            {
                if (item is Gcode fileInfo)
                {
                    // All changes to Queue and ProcessedFiles happen on the UI thread. The queue
                    // entry is matched by file name and removed, and the image is the last
                    // thumbnail, or an empty array when there is none.
                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        // Find the file
                        var info = Queue.First(info => info.FileName == fileInfo.FileName);
                        // Update the data
                        if (info != null)
                        {
                            Queue.Remove(info);
                            File3d newFile = new()
                            {
                                Name = fileInfo.FileName,
                                FilePath = fileInfo.FilePath,
                                PrintTime = fileInfo.PrintTime,
                                Volume = fileInfo.ExtrudedFilamentVolume,
                                Image = fileInfo.Thumbnails?.LastOrDefault() ?? []
                            };
                            // Adding raises CollectionChanged, which updates HasProcessedFiles and
                            // therefore UseSelectedItemCommand.
                            ProcessedFiles?.Add(newFile);
                            OnPropertyChanged("ProcessedFiles");
                            // Add the file to the database
                            await DatabaseHandler.Instance.SetFileWithChildrenAsync(newFile);
                            // Set datachanged so the calculator page gets updated
                            AppData.DataChanged = true;
                        }
                    });
                }
            }
        }
    }

    public void Pages_Loaded(object? sender, EventArgs e)
    {
        // Fire-and-forget, so the load event handler returns immediately.
        _ = Task.Run(OnLoadedAsync);
    }
    /// <summary>
    /// Refreshes only when AppData.DataChanged is set, then records the refresh time and clears the
    /// flag before running the base load.
    /// </summary>
    async Task OnLoadedAsync()
    {
        try
        {
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
            }
            await base.OnLoadedAsync();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, true);
        }
    }
    /// <summary>
    /// On the first appearance, settings and data loading are skipped because IsStartUp is still
    /// true. It is cleared at the end on the UI thread together with the busy state.
    /// </summary>
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // Only set the viewdata when not in startup
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
            if (AutoStartProcessing)
            {
                // Calling ProcessQueue directly bypasses the command's CanExecute, so a run starts
                // even when Queue is empty, and FilesCount is then 0.
                _ = Task.Run(ProcessQueue);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Disable startup check
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }
    #endregion

    #region Commands

    #region AsyncCommands
    #region Refresh

    #region Commands
    /// <summary>
    /// Blocks a second refresh while one is running; IsRefreshing notifies RefreshCommand when it
    /// changes.
    /// </summary>
    bool RefreshCommand_CanExcecute()
    {
        return !IsRefreshing;
    }
    /// <summary>
    /// Only toggles the busy state around a short delay. IsRefreshing and busy are cleared on the
    /// UI thread even after an exception.
    /// </summary>
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]

    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await Task.Delay(10);
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }
    #endregion
    #endregion

    #region Filter

    #region Commands
    /// <summary>
    /// Toggles busy around a short delay; busy is cleared outside the try block.
    /// </summary>
    [RelayCommand]
    async Task ExecuteFilter()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await Task.Delay(10);
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }
    [RelayCommand]
    void ClearFilter()
    {
        try
        {
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        SetBusy(false, Dispatcher);
    }
    /// <summary>
    /// Flips the file-name sort. An ascending descriptor becomes descending, and a descending or
    /// null one becomes ascending. The current direction is read before the new descriptor is
    /// dispatched.
    /// </summary>
    [RelayCommand]
    void ExecuteSort()
    {
        try
        {
            SetBusy(true, Dispatcher);
            bool IsAcending = false;
            if (DefaultSortDescriptor is not null)
            {
                IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                DefaultSortDescriptor = new SortDescriptor
                {
                    PropertyName = nameof(File3d.FileName),
                    Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending,
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        SetBusy(false, Dispatcher);
    }


    #endregion
    #endregion
    #endregion
    #endregion

    #region Properties

    /// <summary>
    /// Set from the "autostart" navigation parameter; when true, OnAppearing starts ProcessQueue.
    /// </summary>
    [ObservableProperty]
    bool autoStartProcessing = false;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool isRefreshing = false;
    [ObservableProperty]
    double overallProgress = default;
    [ObservableProperty]
    double filesCount = default;
    [ObservableProperty]
    double filesDone = default;
    [ObservableProperty]
    bool isProcessing = false;
    [ObservableProperty]
    bool readCommentsIfSupported = false;
    [ObservableProperty]
    SlicerPrinterConfiguration slicerConfig = SlicerPrinterConfiguration.Default;
    /// <summary>
    /// Each ProcessQueue run creates a fresh source whose token goes to every parse in that run.
    /// </summary>
    [ObservableProperty]
    CancellationTokenSource? cts = default;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    bool hasProcessedFiles = false;

    [ObservableProperty]
    PrintFileProcessingInfo? processInfo = default;

    /// <summary>
    /// ProcessQueueCommand is re-evaluated only when the collection is replaced, not when entries
    /// are added or removed.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ProcessQueueCommand))]
    ObservableCollection<PrintFileProcessingInfo> queue = [];


    [ObservableProperty]
    ObservableCollection<File3d> processedFiles = [];
    
    [ObservableProperty]
    FilterIdentifier filterIdentifier = FilterIdentifier.Workstep;


    /// <summary>
    /// Starts descending, so the first ExecuteSort switches to ascending.
    /// </summary>
    [ObservableProperty]
    SortDescriptor defaultSortDescriptor = new()
        {
            Direction = ListSortDirection.Descending,
            PropertyName = nameof(File3d.FileName),
        };
    #endregion
}
