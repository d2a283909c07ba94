// The start program: does the platform's part of starting the app (stubs/MauiPlatform), then the app's own start,
// and lets a user drive it with typed lines (see Session.Help).
using System.Reflection;
using MauiHost;

namespace PrintCostCalculator3d.Host;

static partial class Program
{
    /// <summary>The app's assembly (AppStart.cs); none while the app is not in the build.</summary>
    static partial void AppAssembly(ref Assembly? assembly);

    /// <summary>The app's own <c>MauiProgram.CreateMauiApp()</c> (AppStart.cs).</summary>
    static partial void CreateApp(ref MauiApp? app);

    const string Usage = """
        Usage: dotnet run --project host -- [--data DIR] [--script FILE]
          --data DIR     the app's own folder, as its sandbox on a device: settings, secure storage, logs, and (as the
                         app's home and local application data) the database (default: ~/.PrintCostCalculator3d)
          --script FILE  read the typed lines from FILE instead of the terminal (ends with quit)
        """;

    static async Task<int> Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".PrintCostCalculator3d");
        string? script = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data" when i + 1 < args.Length: data = args[++i]; break;
                case "--script" when i + 1 < args.Length: script = args[++i]; break;
                default: Console.WriteLine(Usage); return args[i] is "--help" or "-h" ? 0 : 2;
            }
        }

        Assembly? assembly = null;
        AppAssembly(ref assembly);
        MauiPlatform.Install(data, assembly);
        MauiApp? app = null;
        try { CreateApp(ref app); }
        catch (Exception exc) { Console.WriteLine($"The app did not start: {exc}"); return 1; }
        if (app is null) { Console.WriteLine("The app is not in this build yet (host/AppStart.cs is left out until it compiles)."); return 1; }

        using Session session = new(Console.Out, echo: script is not null);
        Console.WriteLine($"Data folder: {MauiPlatform.DataFolder}. Type help for the commands.");
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; MauiPlatform.Stop(); Environment.Exit(0); };
        if (!await session.Start(app)) return 1;
        using TextReader input = script is null ? Console.In : new StreamReader(script);
        await session.RunAll(input);
        return 0;
    }
}
