using CommunityToolkit.Maui;
using MauiHost;

namespace Platform.Tests;

public class PlatformTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "platform-tests", Guid.NewGuid().ToString("N"));

    public void Dispose() => Directory.Delete(folder, true);

    public class HomeViewModel;
    public class DetailViewModel;

    public class HomePage : ContentPage
    {
        public bool Appeared;
        public HomePage(HomeViewModel viewModel)
        {
            BindingContext = viewModel;
            Appearing += (_, _) => Appeared = true;
        }
    }

    public class DetailPage : ContentPage;

    public class TestApp : Application
    {
        public List<string> Lifecycle { get; } = [];
        protected override Window CreateWindow(IActivationState? activationState) =>
            new(new Shell { Items = { new ShellContent { Route = "home", ContentTemplate = new DataTemplate(typeof(HomePage)) } } });
        protected override void OnStart() => Lifecycle.Add("start");
        protected override void OnResume() => Lifecycle.Add("resume");
        protected override void OnSleep() => Lifecycle.Add("sleep");
    }

    /// <summary>Runs on the UI thread; a step that never finishes fails instead of hanging.</summary>
    static Task<T> OnUi<T>(Func<Task<T>> work) => MauiPlatform.Dispatcher.InvokeAsync(work).WaitAsync(TimeSpan.FromSeconds(10));
    static Task OnUi(Func<Task> work) => MauiPlatform.Dispatcher.InvokeAsync(work).WaitAsync(TimeSpan.FromSeconds(10));

    [Fact]
    public async Task StartsShellNavigatesToContainerPageAndAnswersAlerts()
    {
        MauiPlatform.Install(folder);
        MauiAppBuilder builder = MauiApp.CreateBuilder().UseMauiApp<TestApp>();
        builder.Services.AddSingleton<HomePage, HomeViewModel>();
        builder.Services.AddTransientWithShellRoute<DetailPage, DetailViewModel>("detail");
        MauiApp app = builder.Build();

        Window window = MauiPlatform.Start(app);
        TestApp testApp = (TestApp)Application.Current!;
        Shell shell = (Shell)window.Page!;
        Assert.Equal(["start", "resume"], testApp.Lifecycle);
        HomePage home = Assert.IsType<HomePage>(shell.CurrentPage);
        Assert.True(home.Appeared);
        Assert.IsType<HomeViewModel>(home.BindingContext);

        await OnUi(() => shell.GoToAsync("detail"));
        Assert.IsType<DetailViewModel>(Assert.IsType<DetailPage>(shell.CurrentPage).BindingContext);

        MauiPlatform.Answers.Enqueue("Delete");
        Assert.True(await OnUi(() => shell.CurrentPage.DisplayAlertAsync("Delete?", "Really?", "Delete", "Keep")));
        Assert.False(await OnUi(() => shell.CurrentPage.DisplayAlertAsync("Delete?", "Really?", "Delete", "Keep")));

        await OnUi(() => shell.GoToAsync(".."));
        Assert.Same(home, shell.CurrentPage);
        MauiPlatform.Stop();
        Assert.Equal(["start", "resume", "sleep"], testApp.Lifecycle);
    }

    [Fact]
    public void PreferencesAndVersionHistorySurviveReinstallOverTheSameFolder()
    {
        MauiPlatform.Install(folder);
        Assert.True(VersionTracking.Default.IsFirstLaunchEver);
        Preferences.Default.Set("Theme", "Dark");
        Preferences.Default.Set("Count", 3, "shared");

        MauiPlatform.Install(folder);
        Assert.False(VersionTracking.Default.IsFirstLaunchEver);
        Assert.Equal("Dark", Preferences.Default.Get("Theme", string.Empty));
        Assert.Equal(3, Preferences.Default.Get("Count", 0, "shared"));
        Assert.Equal(0, Preferences.Default.Get("Count", 0));
    }
}
