// Usage: dotnet run --project examples/ApiClients [-- http://127.0.0.1:8765]
// Without an address the stand-in server (stubs/ApiServer) is started in-process on port 18765.
using System.Security;
using TelmeNia.API.LexOffice;
using TelmeNia.API.LexOffice.Enum;
using TelmeNia.API.Moonraker;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.SevDesk;

// The first argument, if given, is the server's base address. Each client below appends its own
// path prefix (/moonraker, /lexoffice/v1, /sevdesk/v1) to it.
string address = args.FirstOrDefault() ?? "http://127.0.0.1:18765";
// A server is built and started here only when no argument is given. Otherwise this is null, and
// await using then has nothing to dispose at the end.
await using var server = args.Length == 0 ? ApiServer.StandInServer.Build(18765, Path.Combine(AppContext.BaseDirectory, "data.json")) : null;
if (server is not null) await server.StartAsync();

IPrint3dServerClient printServer = new MoonrakerClient.MoonrakerConnectionBuilder()
    .WithApiKey("test-key").WithServerAddress($"{address}/moonraker").WithName("Moonraker")
    .WithWebSocket($"{address.Replace("http", "ws")}/moonraker/websocket").WithRefreshInterval(1, 1).Build();
await printServer.CheckOnlineAsync(10);
Console.WriteLine($"{printServer.ServerName} at {printServer.ApiTargetPath}: online {printServer.IsOnline}");
// IsOnline is read after the check above, and the whole Moonraker part is skipped when it reports
// offline.
if (printServer.IsOnline)
{
    await printServer.SetPrinterActiveAsync(-1, true);
    // Refreshes before Printers and Files are read on the next lines.
    await printServer.RefreshAllAsync();
    Console.WriteLine($"Printers: {string.Join(", ", printServer.Printers.Select(p => $"{p.Name} ({p.Slug}, {(p.IsOnline ? "online" : "offline")})"))}");
    foreach (IGcode file in printServer.Files)
        Console.WriteLine($"  {file.Group}/{file.FileName}: {file.PrintTime / 3600:N2} h, {file.Filament / 1000:N2} m filament, {file.Volume / 1000:N2} cm³");
    // The handler is attached before listening starts, so changes that arrive while listening are
    // printed.
    printServer.ToolheadChanged += (_, e) => Console.WriteLine($"  toolhead {e.Toolhead?.TempRead:N1}/{e.Toolhead?.TempSet:N0} °C, job {printServer.ActiveJob?.FileName} {printServer.ActiveJob?.Done:N1} %");
    await printServer.StartListeningAsync();
    // Listens for 3.5 seconds, then stops.
    await Task.Delay(3500);
    await printServer.StopListeningAsync();
}

// BaseUri is set on the class before the client is constructed.
LexOfficeClient.BaseUri = $"{address}/lexoffice/v1";
foreach (LexContact contact in await new LexOfficeClient("lex-token").GetContactsAsync(LexContactType.customer))
    Console.WriteLine($"LexOffice customer: {contact.Company?.Name ?? $"{contact.Person?.FirstName} {contact.Person?.LastName}"}");

SecureString token = new();
// The token text is added one character at a time, since SecureString has no constructor that
// takes a string.
foreach (char c in "sev-token") token.AppendChar(c);
SevDeskClient.BaseUri = $"{address}/sevdesk/v1";
SevDeskClient.Instance.SetAccessToken(token);
// A customer's name falls back to surname and family name when Name is empty.
foreach (SevDeskContact contact in await SevDeskClient.Instance.GetContactsAsync(SevDeskContactsType.Customer, ["addresses"], 0, 100, 20))
    Console.WriteLine($"SevDesk customer: {(contact.Name.Length > 0 ? contact.Name : $"{contact.Surename} {contact.Familyname}")}, {contact.Addresses.FirstOrDefault()?.City}");
