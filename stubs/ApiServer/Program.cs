// Stand-in for the remote services the app's API clients talk to: a print server (one route set for the Moonraker,
// Repetier-Server and OctoPrint clients) and the LexOffice and SevDesk accounting services. Loopback only.
// Usage: ApiServer [--port 8765] [--data data.json]
using ApiServer;

int port = 8765;
string dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
    else if (args[i] == "--data" && i + 1 < args.Length) dataFile = args[++i];
    else if (int.TryParse(args[i], out int given)) port = given;
}
var app = StandInServer.Build(port, dataFile);
Console.WriteLine($"ApiServer: http://127.0.0.1:{port} (print server: /api, LexOffice: /lexoffice/v1, SevDesk: /sevdesk/v1), data {dataFile}");
await app.RunAsync();
