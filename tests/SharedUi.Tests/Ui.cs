using MauiHost;
using Microsoft.Maui.Dispatching;

namespace SharedUi.Tests;

/// <summary>Runs test code on the platform stand-in's UI thread, as the controls expect.</summary>
static class Ui
{
    static readonly HostDispatcher Dispatcher = Install();

    static HostDispatcher Install()
    {
        var dispatcher = new HostDispatcher();
        DispatcherProvider.SetCurrent(dispatcher);
        return dispatcher;
    }

    public static Task Run(Action action) => Dispatcher.InvokeAsync(() => { action(); return true; });
}
