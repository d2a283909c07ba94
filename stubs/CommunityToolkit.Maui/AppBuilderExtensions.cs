// Stands in for CommunityToolkit.Maui's hosting and service-collection helpers: UseMauiCommunityToolkit and the
// registrations of a view with its view model (optionally with a shell route).
using MauiHost;
using Microsoft.Extensions.DependencyInjection;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui;

/// <summary>The toolkit's options.</summary>
public sealed class Options
{
    /// <summary>Turns snackbars on for Windows' own notification area; there is none here, so it changes nothing.</summary>
    public void SetShouldEnableSnackbarOnWindows(bool value) { }
}

public static class AppBuilderExtensions
{
    /// <summary>Turns the toolkit on and applies its options; the platform stand-in's pickers then return files that open.</summary>
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder, Action<Options>? options = null)
    {
        options?.Invoke(new Options());
        MauiPlatform.PickedFile = (path, type) => new Storage.PickedFile(path, type);
        return builder;
    }
}

public static class ServiceCollectionExtensions
{
    /// <summary>Registers a view and its view model as singletons; the view gets the view model as its BindingContext.</summary>
    public static IServiceCollection AddSingleton<TView, TViewModel>(this IServiceCollection services)
        where TView : BindableObject where TViewModel : class
        => services.AddSingleton<TViewModel>().AddSingleton(Create<TView, TViewModel>);

    /// <summary>As <see cref="AddSingleton{TView, TViewModel}(IServiceCollection)"/>, and the view is reached by <paramref name="route"/>.</summary>
    public static IServiceCollection AddSingletonWithShellRoute<TView, TViewModel>(this IServiceCollection services, string route)
        where TView : NavigableElement where TViewModel : class
        => services.AddSingleton<TView, TViewModel>().WithRoute<TView>(route);

    /// <summary>Registers a view and its view model, both made anew for each use, and the route that opens the view.</summary>
    public static IServiceCollection AddTransientWithShellRoute<TView, TViewModel>(this IServiceCollection services, string route)
        where TView : NavigableElement where TViewModel : class
        => services.AddTransient<TViewModel>().AddTransient(Create<TView, TViewModel>).WithRoute<TView>(route);

    /// <summary>Makes the view from the container; a view whose constructor did not take its view model gets one as BindingContext.</summary>
    static TView Create<TView, TViewModel>(IServiceProvider services) where TView : BindableObject where TViewModel : class
    {
        TView view = ActivatorUtilities.CreateInstance<TView>(services);
        if (view.BindingContext is not TViewModel)
            view.BindingContext = services.GetRequiredService<TViewModel>();
        return view;
    }

    static IServiceCollection WithRoute<TView>(this IServiceCollection services, string route) where TView : NavigableElement
    {
        Routing.RegisterRoute(route, new ContainerRouteFactory<TView>());
        return services;
    }

    /// <summary>Opens a route's view from the container that shell navigation passes (or the running app's).</summary>
    sealed class ContainerRouteFactory<TView> : RouteFactory where TView : NavigableElement
    {
        public override Element GetOrCreate() => GetOrCreate(IPlatformApplication.Current?.Services
            ?? throw new InvalidOperationException("No running app to make the page from."));
        public override Element GetOrCreate(IServiceProvider services) => services.GetRequiredService<TView>();
        // The same view under the same route is the same route (a second app in one process registers it again).
        public override bool Equals(object? obj) => obj is ContainerRouteFactory<TView>;
        public override int GetHashCode() => typeof(TView).GetHashCode();
    }
}
