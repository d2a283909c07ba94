/*
 * Gives static code access to the running MAUI application's dependency-injection container.
 */
namespace PrintCostCalculator3d.Services;

public static class ServiceProvider
{
    public static TService GetService<TService>()
    {
        // Before the platform application exists there is no container, so callers get default
        // instead of an exception.
        if (Current == null)
        {
            return default;
        }

        return Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<TService>(Current);
    }

    public static IServiceProvider Current
            => Microsoft.Maui.IPlatformApplication.Current?.Services;
}
