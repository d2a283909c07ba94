// Stand-in for the remote services of the API clients: print servers, LexOffice and SevDesk. Every answer is
// computed from the data file and the clock: jobs run one after another from the server's start (sped up by
// timeScale), temperatures follow the running job, lists are filtered and paged, wrong keys get 401.
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;

namespace ApiServer;

public sealed class StandInServer
{
    #region Data
    record Printer(string Name, string Slug, bool Online, double ToolheadTemp, double BedTemp, double? ChamberTemp, List<string> Jobs);
    record GcodeFile(string Printer, string Name, string Group, double Volume, double Filament, double PrintTime, long Size, DateTimeOffset Modified);
    record WebCam(string Alias, string Path);
    record Accounting(string Token, List<JsonObject> Contacts);
    record Data(string ApiKey, double TimeScale, double Ambient, long DiskTotal, List<Printer> Printers, List<GcodeFile> Files,
        List<WebCam> Webcams, Accounting LexOffice, Accounting SevDesk);
    /// <summary>A job of a printer's queue; times in print seconds.</summary>
    record Job(Guid Id, string JobId, string FileName, double Done, double DonePercentage, double PrintDuration, double TotalPrintDuration, double EndTime);

    static readonly JsonSerializerOptions Web = new(JsonSerializerDefaults.Web);
    static readonly string[] SocketPaths = ["/sockjs/websocket", "/websocket", "/socket"];
    readonly Data data;
    readonly DateTimeOffset started = DateTimeOffset.UtcNow;
    #endregion

    StandInServer(Data data) => this.data = data;

    /// <summary>Builds the server on 127.0.0.1:<paramref name="port"/> with the state read from <paramref name="dataFile"/>.</summary>
    public static WebApplication Build(int port, string dataFile)
    {
        // The data file is read once at start and every route is a GET, so nothing a client sends
        // changes the state, unlike LexOffice or SevDesk, whose APIs also create and update
        // contacts.
        StandInServer server = new(JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), Web) ?? throw new InvalidDataException(dataFile));
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port));
        WebApplication app = builder.Build();
        // A print server may sit below a path of its own (http://host:port/moonraker): that path is dropped.
        app.Use(async (context, next) =>
        {
            string path = context.Request.Path.Value ?? string.Empty;
            if (!path.StartsWith("/lexoffice/", StringComparison.OrdinalIgnoreCase) && !path.StartsWith("/sevdesk/", StringComparison.OrdinalIgnoreCase))
            {
                int at = path.IndexOf("/api/", StringComparison.Ordinal);
                if (at > 0) context.Request.Path = path[at..];
                else if (SocketPaths.FirstOrDefault(path.EndsWith) is string socket) context.Request.Path = socket;
            }
            await next(context);
        });
        app.UseWebSockets();
        app.UseRouting();
        server.Map(app);
        return app;
    }

    static Func<EndpointFilterInvocationContext, EndpointFilterDelegate, ValueTask<object?>> Require(Func<HttpContext, bool> allowed) =>
        async (context, next) => allowed(context.HttpContext) ? await next(context) : Results.Unauthorized();

    static Guid IdOf(string text) => new(MD5.HashData(Encoding.UTF8.GetBytes(text)));

    bool PrintKeyOk(HttpContext context) =>
        (context.Request.Headers["X-Api-Key"].FirstOrDefault() ?? context.Request.Query["apikey"].FirstOrDefault()) == data.ApiKey;

    void Map(WebApplication app)
    {
        #region Print server
        app.MapGet("/api/ping", () => new { online = true, version = "standin-1" });
        RouteGroupBuilder api = app.MapGroup("/api");
        api.AddEndpointFilter(Require(PrintKeyOk));
        api.MapGet("/auth", () => new { valid = true });
        api.MapGet("/printers", () => data.Printers.Select(p => new { id = IdOf(p.Slug), p.Name, p.Slug, isOnline = p.Online }));
        api.MapGet("/printers/{slug}/files", (string slug) => ForPrinter(slug, p => FilesOf(p).Select(f => new
        {
            id = IdOf($"{p.Slug}/{f.Name}"), fileName = f.Name, f.Group, f.Volume, f.Filament, f.PrintTime, f.Size,
            modified = f.Modified.ToUnixTimeSeconds(), created = f.Modified.ToUnixTimeSeconds(),
        })));
        api.MapGet("/printers/{slug}/groups", (string slug) => ForPrinter(slug, p => FilesOf(p).Select(f => f.Group).Distinct().Order()
            .Select(g => new { id = IdOf($"{p.Slug}/{g}/"), name = g, path = g })));
        api.MapGet("/printers/{slug}/jobs", (string slug) => ForPrinter(slug, Jobs));
        api.MapGet("/printers/{slug}/status", (string slug) => ForPrinter(slug, Status));
        api.MapGet("/webcams", (HttpContext context) => data.Webcams.Select(w => new
        {
            id = IdOf(w.Path), w.Alias, webCamUrlDynamic = $"{context.Request.Scheme}://{context.Request.Host}/{w.Path}",
        }));
        api.MapGet("/disk", () =>
        {
            long used = data.Files.Sum(f => f.Size);
            return new { total = data.DiskTotal, free = data.DiskTotal - used, used };
        });
        foreach (string path in SocketPaths) app.Map(path, PushAsync);
        #endregion

        #region LexOffice
        RouteGroupBuilder lex = app.MapGroup("/lexoffice/v1");
        lex.AddEndpointFilter(Require(c => c.Request.Headers.Authorization == $"Bearer {data.LexOffice.Token}"));
        lex.MapGet("/ping", () => new { online = true });
        lex.MapGet("/contacts", (string? role, int? page, int? size) =>
        {
            string[] roles = role?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? [];
            List<JsonObject> found = data.LexOffice.Contacts
                .Where(c => roles.Length == 0 || (c["roles"]?.AsArray() ?? []).Any(r => roles.Contains((string?)r))).ToList();
            int count = Math.Clamp(size ?? 25, 1, 250), number = Math.Max(0, page ?? 0), pages = (found.Count + count - 1) / count;
            return new { content = found.Skip(number * count).Take(count), totalElements = found.Count, totalPages = pages, number, size = count, last = number >= pages - 1 };
        });
        #endregion

        #region SevDesk
        RouteGroupBuilder sev = app.MapGroup("/sevdesk/v1");
        sev.AddEndpointFilter(Require(c => c.Request.Headers.Authorization == data.SevDesk.Token));
        sev.MapGet("/ping", () => new { objects = true });
        sev.MapGet("/Contact", (int? category, int? offset, int? limit, string? embed) =>
        {
            bool addresses = embed?.Split(',').Contains("addresses") == true;
            return new
            {
                objects = data.SevDesk.Contacts
                    .Where(c => category is null || (int?)c["category"]?["id"] == category)
                    .Skip(Math.Max(0, offset ?? 0)).Take(Math.Clamp(limit ?? 100, 1, 1000))
                    .Select(c => addresses ? c : Without(c, "addresses")),
            };
        });
        #endregion
    }

    static JsonObject Without(JsonObject contact, string key)
    {
        JsonObject copy = contact.DeepClone().AsObject();
        copy.Remove(key);
        return copy;
    }

    IResult ForPrinter(string slug, Func<Printer, object> answer) =>
        data.Printers.FirstOrDefault(p => p.Slug == slug) is Printer printer ? Results.Json(answer(printer), Web) : Results.NotFound();

    IEnumerable<GcodeFile> FilesOf(Printer printer) => data.Files.Where(f => f.Printer == printer.Slug);

    /// <summary>Print seconds since the start; an offline printer's clock stands still.</summary>
    double Elapsed(Printer printer) => printer.Online ? (DateTimeOffset.UtcNow - started).TotalSeconds * data.TimeScale : 0;

    /// <summary>The jobs not yet finished: the queue runs from the server's start, one file after the other.</summary>
    List<Job> Jobs(Printer printer)
    {
        // The queue is worked out from the clock rather than kept. For example, with timeScale 60
        // and two 600-second files, after 15 real seconds (900 print seconds) the first has ended
        // and the second is 50% done.
        double now = Elapsed(printer), end = 0;
        List<Job> jobs = [];
        foreach ((string name, int index) in printer.Jobs.Select((name, index) => (name, index)))
        {
            if (FilesOf(printer).FirstOrDefault(f => f.Name == name) is not GcodeFile file) continue;
            double start = end;
            end += file.PrintTime;
            if (end <= now) continue;
            double printed = Math.Max(0, now - start);
            jobs.Add(new(IdOf($"{printer.Slug}#{index}"), $"{index + 1}", name, Math.Round(100 * printed / file.PrintTime, 1),
                printed / file.PrintTime, Math.Round(printed), file.PrintTime, started.ToUnixTimeSeconds() + Math.Round(end / data.TimeScale)));
        }
        return jobs;
    }

    /// <summary>Running job and temperatures: heaters warm up towards their target while a job runs (swinging ±0.5 °C around it), else stay at ambient.</summary>
    object Status(Printer printer)
    {
        Job? job = printer.Online ? Jobs(printer).FirstOrDefault() : null;
        double seconds = job?.PrintDuration ?? 0;
        // Readings come from a formula, not a sensor. With a 200 °C target and 20 °C ambient,
        // after 120 print seconds the value is 200 − 180·e⁻¹ + 0.5·sin 6 ≈ 133.6.
        object? Heater(double? target) => target is not double set || !printer.Online ? null : new
        {
            tempSet = job is null ? 0 : set,
            tempRead = job is null ? data.Ambient : Math.Round(set - (set - data.Ambient) * Math.Exp(-seconds / 120) + 0.5 * Math.Sin(seconds / 20), 1),
        };
        return new
        {
            isPrinting = job is not null,
            job,
            toolheads = printer.Online ? new[] { Heater(printer.ToolheadTemp) } : [],
            heatedBed = Heater(printer.BedTemp),
            heatedChamber = Heater(printer.ChamberTemp),
        };
    }

    /// <summary>The websocket: pushes status and jobs of each online printer every "interval" ms until the client leaves.</summary>
    async Task PushAsync(HttpContext context)
    {
        if (!context.WebSockets.IsWebSocketRequest) { context.Response.StatusCode = 400; return; }
        if (!PrintKeyOk(context)) { context.Response.StatusCode = 401; return; }
        int interval = Math.Max(100, int.TryParse(context.Request.Query["interval"], out int ms) ? ms : 1000);
        using WebSocket socket = await context.WebSockets.AcceptWebSocketAsync();
        using CancellationTokenSource closed = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
        _ = Task.Run(async () =>
        {
            byte[] buffer = new byte[1024];
            // Incoming messages are read only to notice the close and are then dropped, whereas a
            // Moonraker socket answers JSON-RPC requests sent on it.
            try { while ((await socket.ReceiveAsync(buffer, closed.Token)).MessageType != WebSocketMessageType.Close) { } }
            catch (Exception) { }
            closed.Cancel();
        });
        try
        {
            while (!closed.IsCancellationRequested)
            {
                // Each message is a plain JSON object for one printer, not OctoPrint's SockJS
                // frames or Moonraker's JSON-RPC notifications.
                foreach (Printer printer in data.Printers.Where(p => p.Online))
                    await socket.SendAsync(JsonSerializer.SerializeToUtf8Bytes(new { printer = printer.Slug, status = Status(printer), jobs = Jobs(printer) }, Web),
                        WebSocketMessageType.Text, true, closed.Token);
                await Task.Delay(interval, closed.Token);
            }
        }
        catch (Exception exc) when (exc is OperationCanceledException or WebSocketException) { }
        if (socket.State is WebSocketState.Open or WebSocketState.CloseReceived)
            try { await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None); } catch (WebSocketException) { }
    }
}
