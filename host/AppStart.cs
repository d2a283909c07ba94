// The app-specific part of the start: the app's assembly (name and version for AppInfo) and its own
// MauiProgram.CreateMauiApp(), called unchanged.
using System.Reflection;

namespace PrintCostCalculator3d.Host;

static partial class Program
{
    static partial void AppAssembly(ref Assembly? assembly) => assembly = typeof(App).Assembly;

    static partial void CreateApp(ref MauiApp? app) => app = MauiProgram.CreateMauiApp();
}
