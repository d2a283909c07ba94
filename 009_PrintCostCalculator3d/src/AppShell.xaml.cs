/*
 * Builds the shell's view model from the current service provider and hooks its page-load handler
 * to the shell's Loaded event.
 */
using Microsoft.Extensions.DependencyInjection;
using TelmeNia.Shared.Core.Licensing.Interfaces;

namespace PrintCostCalculator3d;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();

        // Null when no provider is current or no update manager is registered; the view model
        // still receives it.
        IAppUpdateManager? AppUpdateManager = Services.ServiceProvider.Current?.GetService<IAppUpdateManager>();
        BindingContext = new ViewModels.AppShellViewModel(Dispatcher, Services.ServiceProvider.Current, AppUpdateManager);
        Loaded += ((ViewModels.AppShellViewModel)BindingContext).Pages_Loaded;
    }
    ~AppShell()
    {
        // Detaches the same handler attached in the constructor.
        Loaded -= ((ViewModels.AppShellViewModel)BindingContext).Pages_Loaded;
    }
}
