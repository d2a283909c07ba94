/*
 * Implements what every print-server client shares: authenticated REST reads that fill observable
 * state, and live updates. GetPrintersAsync and SetPrinterActiveAsync choose ActivePrinter, and
 * each printer route uses its slug, so files, groups, jobs and status stay empty until a printer
 * is active. RefreshAllAsync runs all reads in one pass, and ApplyStatus is the one place where a
 * status, polled or pushed, reaches the state and the change events. StartListeningAsync and
 * StopListeningAsync own the token source and the running loop, and a second start is ignored
 * until the first is stopped.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Net.WebSockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Events;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Print3dServer.Core.Models;
using TelmeNia.API.REST;

namespace TelmeNia.API.Print3dServer.Core;

/// <summary>
/// The part all print-server clients share. Requests go to <c>{ApiTargetPath}/api/...</c> with the key in the
/// <c>X-Api-Key</c> header: <c>ping</c>, <c>auth</c>, <c>printers</c>, <c>printers/{slug}/files|groups|jobs|status</c>,
/// <c>webcams</c> and <c>disk</c>. Live updates come from polling the status or from the websocket at
/// <see cref="WebSocketTargetUri"/>, which pushes <c>{"printer", "status", "jobs"}</c> messages.
/// </summary>
public abstract partial class Print3dServerClient : RestApiClient, IPrint3dServerClient
{
    #region Statics
    /// <summary>Joins the folders of a stack (the deepest on top) from the root down, e.g. push a, b gives "a/b".</summary>
    public static string ConvertStackToPath(Stack<string> stack, string separator) => string.Join(separator, stack.Reverse());

    /// <summary>
    /// Escaping keeps a slug one path segment: a space becomes %20 and a slash %2F, so "a/b" cannot
    /// add a level to the route.
    /// </summary>
    static string Escape(string slug) => Uri.EscapeDataString(slug);
    #endregion

    /// <summary>
    /// Each derived client passes its own kind, which Equals also compares.
    /// </summary>
    protected Print3dServerClient(Print3dServerTarget target)
    {
        Target = target;
        // Points the base client's online check at the ping route.
        CheckOnlineTargetUri = "api/ping";
    }

    #region Settings
    /// <summary>
    /// Not written as a property because the "$target" discriminator on the interface already
    /// stores the kind.
    /// </summary>
    [JsonIgnore] public Print3dServerTarget Target { get; }
    /// <summary>
    /// Only an absolute ws or wss address is used; anything else makes listening fall back to
    /// polling.
    /// </summary>
    [ObservableProperty] string webSocketTargetUri = string.Empty;
    /// <summary>
    /// Values below 1 are raised to 1 second when the loops use them.
    /// </summary>
    [ObservableProperty] int refreshInterval = 5;
    [ObservableProperty] int onRefreshInterval = 5;
    [JsonIgnore] public bool IsReady => IsUriValid(ApiTargetPath) && !string.IsNullOrEmpty(ApiKey);
    #endregion

    #region State
    /// <summary>
    /// All state is ignored by JSON, so a saved server list holds only settings.
    /// </summary>
    [ObservableProperty][property: JsonIgnore] bool isListening;
    [ObservableProperty][property: JsonIgnore] bool isPrinting;
    [ObservableProperty][property: JsonIgnore] bool isRefreshing;
    [ObservableProperty][property: JsonIgnore] IPrinter3d? activePrinter;
    [ObservableProperty][property: JsonIgnore] ObservableCollection<IPrinter3d> printers = [];
    [ObservableProperty][property: JsonIgnore] ObservableCollection<IGcode> files = [];
    [ObservableProperty][property: JsonIgnore] ObservableCollection<IGcodeGroup> groups = [];
    [ObservableProperty][property: JsonIgnore] ObservableCollection<IWebCamConfig> webCams = [];
    [ObservableProperty][property: JsonIgnore] ObservableCollection<IPrint3dJobStatus> jobs = [];
    [ObservableProperty][property: JsonIgnore] IPrint3dJobStatus? activeJob;
    [ObservableProperty][property: JsonIgnore] IToolhead? activeToolhead;
    [ObservableProperty][property: JsonIgnore] IHeaterComponent? activeHeatedBed;
    [ObservableProperty][property: JsonIgnore] IHeaterComponent? activeHeatedChamber;
    [ObservableProperty][property: JsonIgnore] byte[]? currentPrintImage;
    [ObservableProperty][property: JsonIgnore] long totalDiskSpace;
    [ObservableProperty][property: JsonIgnore] long freeDiskSpace;

    /// <summary>
    /// Both stay null while nothing listens; StopListeningAsync cancels the source and awaits the
    /// task before clearing them.
    /// </summary>
    CancellationTokenSource? listening;
    Task? listener;
    #endregion

    public event EventHandler<ToolheadChangedEventArgs>? ToolheadChanged;
    public event EventHandler<HeaterChangedEventArgs>? HeaterChanged;

    #region Requests
    /// <summary>
    /// The base header is added first, then the key only when one is set; TryAddWithoutValidation
    /// skips the header format check.
    /// </summary>
    protected override void Authenticate(HttpRequestMessage request)
    {
        base.Authenticate(request);
        if (!string.IsNullOrEmpty(ApiKey)) request.Headers.TryAddWithoutValidation("X-Api-Key", ApiKey);
    }

    /// <summary>Asks the server whether the key is accepted; a refusal sets <see cref="RestApiClient.AuthenticationFailed"/>.</summary>
    public async Task<bool> CheckIfApiIsValidAsync(int timeout)
    {
        using HttpResponseMessage? response = await SendAsync("api/auth", null, timeout).ConfigureAwait(false);
        // A missing response counts as a refusal.
        return response?.IsSuccessStatusCode == true;
    }

    public async Task<List<IPrinter3d>> GetPrintersAsync()
    {
        // A failed read keeps the current Printers list and returns an empty list.
        List<ServerPrinter>? found = await GetAsync<List<ServerPrinter>>("api/printers").ConfigureAwait(false);
        if (found is null) return [];
        // Replaces the collection instead of clearing it, so the property change fires once.
        Printers = new(found);
        // Returns a copy, so a caller changing it leaves Printers untouched.
        return [.. found];
    }

    public async Task SetPrinterActiveAsync(int index = -1, bool refreshPrinterList = true)
    {
        // The list is read when asked for, or when there is none yet.
        if (refreshPrinterList || Printers.Count == 0) await GetPrintersAsync().ConfigureAwait(false);
        // A negative index takes the first online printer; an index past the end gives null, e.g.
        // index 5 with three printers.
        ActivePrinter = index < 0 ? Printers.FirstOrDefault(printer => printer.IsOnline) : Printers.ElementAtOrDefault(index);
    }

    public async Task SetPrinterActiveAsync(string slug, bool refreshPrinterList = true)
    {
        if (refreshPrinterList || Printers.Count == 0) await GetPrintersAsync().ConfigureAwait(false);
        // No match by slug leaves no active printer.
        ActivePrinter = Printers.FirstOrDefault(printer => printer.Slug == slug);
    }

    /// <summary>The files of the active printer (none without one); also reads the disk space.</summary>
    public async Task<List<IGcode>> GetFilesAsync()
    {
        // With no active printer nothing is read and the disk space stays unchanged.
        if (ActivePrinter is not IPrinter3d printer) return [];
        List<IGcode>? found = await FetchFilesAsync($"api/printers/{Escape(printer.Slug)}/files").ConfigureAwait(false);
        // The disk is read even when the file list failed; a failed disk read keeps the old
        // numbers.
        if (await GetAsync<ServerDiskSpace>("api/disk").ConfigureAwait(false) is ServerDiskSpace disk)
        {
            TotalDiskSpace = disk.Total;
            FreeDiskSpace = disk.Free;
        }
        if (found is null) return [];
        Files = new(found);
        return found;
    }

    /// <summary>Reads a file list; a client whose server has its own file type reads that type.</summary>
    protected virtual async Task<List<IGcode>?> FetchFilesAsync(string route) =>
        (await GetAsync<List<ServerGcode>>(route).ConfigureAwait(false))?.ToList<IGcode>();

    public async Task<List<IGcodeGroup>> GetModelGroupsAsync()
    {
        if (ActivePrinter is not IPrinter3d printer) return [];
        List<ServerGcodeGroup>? found = await GetAsync<List<ServerGcodeGroup>>($"api/printers/{Escape(printer.Slug)}/groups").ConfigureAwait(false);
        if (found is null) return [];
        Groups = new(found);
        return [.. found];
    }

    async Task RefreshJobsAsync(CancellationToken token = default)
    {
        if (ActivePrinter is not IPrinter3d printer) return;
        // A failed read keeps the current Jobs.
        if (await GetAsync<List<ServerJobStatus>>($"api/printers/{Escape(printer.Slug)}/jobs", token: token).ConfigureAwait(false) is List<ServerJobStatus> found)
            Jobs = new(found);
    }

    async Task RefreshStatusAsync(CancellationToken token = default)
    {
        if (ActivePrinter is not IPrinter3d printer) return;
        if (await GetAsync<ServerPrinterStatus>($"api/printers/{Escape(printer.Slug)}/status", token: token).ConfigureAwait(false) is ServerPrinterStatus status)
            ApplyStatus(status);
    }

    /// <summary>Takes over a status; the toolhead and heater events fire only when their temperatures changed.</summary>
    void ApplyStatus(ServerPrinterStatus status)
    {
        // Set on every status, unlike the toolhead and heaters, which change only on a difference.
        IsPrinting = status.IsPrinting;
        ActiveJob = status.Job;
        // The printed file is looked up by name in Files, so the image is found only after
        // GetFilesAsync has filled that list.
        IGcode? printed = status.Job is null ? null : Files.FirstOrDefault(file => file.FileName == status.Job.FileName);
        // The full image is preferred, the thumbnail is the fallback, and null results when
        // neither exists.
        CurrentPrintImage = printed?.Image ?? printed?.Thumbnail;
        // Only the first toolhead is followed.
        ServerToolhead? toolhead = status.Toolheads.FirstOrDefault();
        // Compares null-ness and both temperatures at once, e.g. an old head at 200/210 and a new
        // one at 200/210 match and stay silent, while 200/210 against 201/210, or a head against
        // none, raise the event.
        if ((ActiveToolhead is null, ActiveToolhead?.TempRead, ActiveToolhead?.TempSet) != (toolhead is null, toolhead?.TempRead, toolhead?.TempSet))
        {
            ActiveToolhead = toolhead;
            ToolheadChanged?.Invoke(this, new(toolhead));
        }
        // Same check as for the toolhead, so a bed that appears or disappears also counts as a
        // change.
        if (Changed(ActiveHeatedBed, status.HeatedBed))
        {
            ActiveHeatedBed = status.HeatedBed;
            HeaterChanged?.Invoke(this, new(Printer3dHeaterType.HeatedBed, status.HeatedBed));
        }
        if (Changed(ActiveHeatedChamber, status.HeatedChamber))
        {
            ActiveHeatedChamber = status.HeatedChamber;
            HeaterChanged?.Invoke(this, new(Printer3dHeaterType.HeatedChamber, status.HeatedChamber));
        }
    }

    /// <summary>
    /// The null flag keeps a missing heater apart from a heater whose temperatures are both null.
    /// </summary>
    static bool Changed(IHeaterComponent? old, IHeaterComponent? now) =>
        (old is null, old?.TempRead, old?.TempSet) != (now is null, now?.TempRead, now?.TempSet);

    /// <summary>Reads printers (keeping the active one by slug), files, groups, jobs, webcams and the status.</summary>
    public async Task RefreshAllAsync()
    {
        IsRefreshing = true;
        try
        {
            // The slug is kept because GetPrintersAsync replaces every printer object, so the old
            // reference would no longer match.
            string? slug = ActivePrinter?.Slug;
            await GetPrintersAsync().ConfigureAwait(false);
            // Falls back to the first online printer, or null when none is online.
            ActivePrinter = Printers.FirstOrDefault(printer => printer.Slug == slug) ?? Printers.FirstOrDefault(printer => printer.IsOnline);
            // Files are read before the status so ApplyStatus can find the image of the job being
            // printed.
            await GetFilesAsync().ConfigureAwait(false);
            await GetModelGroupsAsync().ConfigureAwait(false);
            await RefreshJobsAsync().ConfigureAwait(false);
            if (await GetAsync<List<ServerWebCam>>("api/webcams").ConfigureAwait(false) is List<ServerWebCam> cams)
                WebCams = new(cams);
            await RefreshStatusAsync().ConfigureAwait(false);
        }
        finally
        {
            // Cleared even when a read throws.
            IsRefreshing = false;
        }
    }
    #endregion

    #region Listening
    /// <summary>
    /// Polls status and jobs every <see cref="RefreshInterval"/> seconds when <paramref name="shortPolling"/> is set
    /// or the websocket can't be opened; otherwise the server pushes them every <see cref="OnRefreshInterval"/> seconds.
    /// </summary>
    public async Task StartListeningAsync(bool shortPolling = false)
    {
        // A second start while listening does nothing.
        if (IsListening) return;
        // Releases a source left behind when a websocket loop ended by itself.
        listening?.Dispose();
        CancellationTokenSource cts = new();
        // A websocket that cannot be opened gives null, which falls back to polling.
        ClientWebSocket? socket = shortPolling ? null : await ConnectWebSocketAsync(cts.Token).ConfigureAwait(false);
        listening = cts;
        // Set before the loop starts so that a websocket loop ending right away can clear it
        // again.
        IsListening = true;
        listener = socket is null ? PollAsync(cts.Token) : ReceiveAsync(socket, cts.Token);
    }

    public async Task StopListeningAsync()
    {
        if (listening is null) return;
        listening.Cancel();
        // Awaiting the loop before disposing keeps its token valid until it has stopped.
        if (listener is not null) await listener.ConfigureAwait(false);
        listening.Dispose();
        listening = null;
        listener = null;
        IsListening = false;
    }

    /// <summary>
    /// The first read comes one interval after the start, not at once.
    /// </summary>
    async Task PollAsync(CancellationToken token)
    {
        using PeriodicTimer timer = new(TimeSpan.FromSeconds(Math.Max(1, RefreshInterval)));
        try
        {
            // Cancellation surfaces as OperationCanceledException and is caught below, so the loop
            // ends quietly and StopListeningAsync's await finishes.
            while (await timer.WaitForNextTickAsync(token).ConfigureAwait(false))
            {
                await RefreshStatusAsync(token).ConfigureAwait(false);
                await RefreshJobsAsync(token).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException) { }
    }

    async Task<ClientWebSocket?> ConnectWebSocketAsync(CancellationToken token)
    {
        if (!Uri.TryCreate(WebSocketTargetUri, UriKind.Absolute, out Uri? uri) || uri.Scheme is not ("ws" or "wss")) return null;
        ClientWebSocket socket = new();
        socket.Options.SetRequestHeader("X-Api-Key", ApiKey);
        using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(token);
        // Bounds only the connect, not the receiving.
        cts.CancelAfter(ToTimeout(0, DefaultTimeout));
        try
        {
            // The interval goes to the server in milliseconds, e.g. 5 gives 5000 and 0 gives 1000.
            await socket.ConnectAsync(new Uri($"{uri}?interval={Math.Max(1, OnRefreshInterval) * 1000}"), cts.Token).ConfigureAwait(false);
            return socket;
        }
        catch (Exception exc) when (exc is WebSocketException or OperationCanceledException)
        {
            // A failed connect is disposed and reported, and the null makes the caller poll.
            socket.Dispose();
            OnError(exc);
            return null;
        }
    }

    async Task ReceiveAsync(ClientWebSocket socket, CancellationToken token)
    {
        // A message larger than 16 KiB arrives over several receives, e.g. 40 KiB takes at least
        // three.
        byte[] buffer = new byte[16 * 1024];
        using MemoryStream message = new();
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, token).ConfigureAwait(false);
                if (result.MessageType == WebSocketMessageType.Close) break;
                message.Write(buffer, 0, result.Count);
                // Frames are gathered until the message is complete before any JSON is read.
                if (!result.EndOfMessage) continue;
                ServerPush? push = JsonSerializer.Deserialize<ServerPush>(message.ToArray(), JsonOptions);
                // Empties the stream for the next message.
                message.SetLength(0);
                // Pushes for other printers, and unreadable ones, are skipped.
                if (push is null || push.Printer != ActivePrinter?.Slug) continue;
                if (push.Status is not null) ApplyStatus(push.Status);
                if (push.Jobs is not null) Jobs = new(push.Jobs);
            }
        }
        catch (OperationCanceledException) { }
        catch (Exception exc) when (exc is WebSocketException or JsonException)
        {
            OnError(exc);
        }
        finally
        {
            if (socket.State == WebSocketState.Open)
                try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).ConfigureAwait(false); } catch (WebSocketException) { }
            socket.Dispose();
            // When the server or an error ends the loop, IsListening is cleared here so listening
            // can start again; after a stop, StopListeningAsync clears it instead.
            if (!token.IsCancellationRequested) IsListening = false;
        }
    }

    /// <summary>A message the server pushes over the websocket.</summary>
    sealed class ServerPush
    {
        /// <summary>
        /// Compared with the active printer's slug to pick the pushes that apply.
        /// </summary>
        public string Printer { get; set; } = string.Empty;
        public ServerPrinterStatus? Status { get; set; }
        public List<ServerJobStatus>? Jobs { get; set; }
    }
    #endregion

    #region Identity
    /// <summary>Two clients are the same server when they have the same kind and Id (a list read back from settings finds its entries).</summary>
    public override bool Equals(object? obj) => obj is Print3dServerClient other && other.Target == Target && other.Id == Id;
    /// <summary>
    /// Hashes only the Id, which equal clients always share.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();
    #endregion

    /// <summary>Base of the fluent builders each client nests, e.g. <c>new MoonrakerClient.MoonrakerConnectionBuilder().WithServerAddress(...).Build()</c>.</summary>
    public abstract class ConnectionBuilderBase<TClient, TBuilder>
        where TClient : Print3dServerClient, new()
        where TBuilder : ConnectionBuilderBase<TClient, TBuilder>
    {
        /// <summary>
        /// One client per builder: every With call changes it, and Build returns that same instance
        /// each time.
        /// </summary>
        readonly TClient client = new();
        public TBuilder WithApiKey(string apiKey) { client.ApiKey = apiKey; return (TBuilder)this; }
        public TBuilder WithServerAddress(string address) { client.ApiTargetPath = address; return (TBuilder)this; }
        public TBuilder WithName(string name) { client.ServerName = name; return (TBuilder)this; }
        public TBuilder WithWebSocket(string address) { client.WebSocketTargetUri = address; return (TBuilder)this; }
        public TBuilder WithRefreshInterval(int refreshInterval, int onRefreshInterval)
        {
            client.RefreshInterval = refreshInterval;
            client.OnRefreshInterval = onRefreshInterval;
            return (TBuilder)this;
        }
        public TClient Build() => client;
    }
}
