/*
 * Builds a small MAUI app and drives it through the start program's `Session`, which prints the
 * visible page as text and acts on typed lines. The app is a shell with a home page, a settings
 * page and a disabled entry, plus a details page reached by route. `Start` installs the platform
 * over a fresh temp folder, registers the route and starts the session. The tests compare the
 * printed screen and read controls or models back through the platform dispatcher.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MauiHost;
using PrintCostCalculator3d.Host;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.ListView;

namespace Host.Tests;

public class HostTests
{
    #region A small app: a shell with a home and a settings page, a disabled entry and a pushed details page
    /// <summary>
    /// `Name` and `Greeting` raise change notifications so the bound controls refresh. `Dark` and
    /// `Price` do not; the tests only read them back after the controls have written them.
    /// </summary>
    public sealed class HomeModel : BindableObject
    {
        string name = "Ada", greeting = "";
        public string Name { get => name; set { name = value; OnPropertyChanged(); } }
        public string Greeting { get => greeting; set { greeting = value; OnPropertyChanged(); } }
        public bool Dark { get; set; }
        public double? Price { get; set; } = 2;
        /// <summary>
        /// Tapping Greet sets `Greeting`, whose notification updates the bound label, so "Hello
        /// Grace" appears on the next screen.
        /// </summary>
        public ICommand Greet => new Command(() => Greeting = $"Hello {Name}");
    }

    public sealed class HomePage : ContentPage
    {
        public HomePage()
        {
            Title = "Home";
            BindingContext = new HomeModel();
            ToolbarItems.Add(new ToolbarItem { Text = "Save" });
            Entry name = new();
            name.SetBinding(Entry.TextProperty, nameof(HomeModel.Name));
            Switch dark = new();
            dark.SetBinding(Switch.IsToggledProperty, nameof(HomeModel.Dark));
            Label greeting = new();
            greeting.SetBinding(Label.TextProperty, nameof(HomeModel.Greeting));
            SfNumericEntry price = new();
            price.SetBinding(SfNumericEntry.ValueProperty, nameof(HomeModel.Price));
            Button greet = new() { Text = "Greet" };
            greet.SetBinding(Button.CommandProperty, nameof(HomeModel.Greet));
            // The expected screen follows this order. The hidden label is left out, a placeholder
            // or hint becomes the field's caption, and the grid's "Name" label pairs with the
            // entry in column 1.
            Content = new ScrollView
            {
                Content = new VerticalStackLayout
                {
                    new Label { Text = "Welcome \U000F0001" },
                    // Added in reverse: the grid is read by row and column, not by the order of its children.
                    new Grid { ColumnDefinitions = [new(), new()], Children = { Column(name, 1), new Label { Text = "Name" } } },
                    new Entry { Placeholder = "Email" },
                    new Grid { ColumnDefinitions = [new(), new()], Children = { new Label { Text = "Dark mode" }, Column(dark, 1) } },
                    new Picker { Title = "Colour", ItemsSource = new[] { "Red", "Green", "Blue" } },
                    greet,
                    greeting,
                    new Button { Text = "Delete", IsEnabled = false },
                    new Label { Text = "hidden", IsVisible = false },
                    new CollectionView { ItemsSource = new[] { "Apple", "Banana" }, SelectionMode = Microsoft.Maui.Controls.SelectionMode.Single },
                    new SfTextInputLayout { Hint = "Price", Content = price },
                },
            };
        }

        /// <summary>
        /// Sets the grid column and returns the view so it can be placed inline in a `Children`
        /// initializer.
        /// </summary>
        static View Column(View view, int column) { Grid.SetColumn(view, column); return view; }
    }

    public sealed class SettingsPage : ContentPage
    {
        public readonly Label Result = new();
        public readonly SfCheckBox Remember = new();
        public readonly SfListView Printers = new() { ItemsSource = new ObservableCollection<string> { "Printer A", "Printer B" } };

        public SettingsPage()
        {
            Title = "Settings";
            Button details = new() { Text = "Details" }, reset = new() { Text = "Reset" }, later = new() { Text = "Later" };
            // Navigates by the "details" route that `Start` registers; without that registration
            // `GoToAsync` has nothing to resolve.
            details.Clicked += async (_, _) => await Shell.Current.GoToAsync("details");
            // Opens details a second after the tap, with no line typed, so the test can check that
            // pages the app opens itself are printed.
            later.Clicked += (_, _) => Dispatcher.DispatchDelayed(TimeSpan.FromSeconds(1), async () => await Shell.Current.GoToAsync("details"));
            // Waits for the Yes/No alert; the typed "yes" answers it and the result label reads
            // "Reset done", otherwise "Kept".
            reset.Clicked += async (_, _) => Result.Text = await DisplayAlertAsync("Reset", "Reset all?", "Yes", "No") ? "Reset done" : "Kept";
            Content = new VerticalStackLayout
            {
                details, reset, later, Result,
                new HorizontalStackLayout { Remember, new Label { Text = "Remember me" } },
                Printers,
            };
        }
    }

    public sealed class DetailsPage : ContentPage
    {
        public DetailsPage() => Content = new Label { Text = "Some details" };
    }

    public sealed class TestApp : Application
    {
        public List<string> Lifecycle { get; } = [];
        /// <summary>
        /// The third flyout item is disabled, so choosing "Locked" is reported and opens nothing.
        /// </summary>
        protected override Window CreateWindow(IActivationState? activationState) => new(new Shell
        {
            Items =
            {
                new FlyoutItem { Title = "Home", Items = { new ShellContent { Route = "home", ContentTemplate = new DataTemplate(typeof(HomePage)) } } },
                new FlyoutItem { Title = "Settings", Items = { new ShellContent { Route = "settings", ContentTemplate = new DataTemplate(typeof(SettingsPage)) } } },
                new FlyoutItem { Title = "Locked", IsEnabled = false, Items = { new ShellContent { Route = "locked", ContentTemplate = new DataTemplate(typeof(DetailsPage)) } } },
            },
        });
        /// <summary>
        /// Records each sleep; the script test expects exactly one, raised when the script's end
        /// quits the app.
        /// </summary>
        protected override void OnSleep() => Lifecycle.Add("sleep");
    }
    #endregion

    static async Task<(Session session, StringWriter output)> Start()
    {
        // A new GUID folder per start keeps data from different tests apart.
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "host-tests", Guid.NewGuid().ToString("N")));
        Routing.RegisterRoute("details", typeof(DetailsPage));
        StringWriter output = new();
        Session session = new(output);
        Assert.True(await session.Start(MauiApp.CreateBuilder().UseMauiApp<TestApp>().Build()));
        return (session, output);
    }

    /// <summary>
    /// Runs the work on the platform dispatcher, so control and model properties are read on the UI
    /// thread.
    /// </summary>
    static Task<T> Ui<T>(Func<T> work) => MauiPlatform.Dispatcher.InvokeAsync(work);
    static Task<Page> Page() => Ui(() => Screen.Visible(MauiPlatform.Window)!);

    [Fact]
    public async Task ShowsEachVisibleControlWithItsValueInLayoutOrder()
    {
        (Session session, _) = await Start();
        // The trailing blank line and `ReplaceLineEndings` make the expected text match the
        // session's output on any platform.
        using (session)
            Assert.Equal("""
                == Home · HomePage ==
                toolbar: [Save]
                Welcome
                Name: [Ada]
                Email: []
                Dark mode: (off)
                Colour: <> of Red | Green | Blue
                [Greet]
                [Delete] (disabled)
                - Apple
                - Banana
                Price: [2]

                """.ReplaceLineEndings(), await session.Screen());
    }

    [Fact]
    public async Task TypedLinesActThroughTheControls()
    {
        (Session session, StringWriter output) = await Start();
        using (session)
        {
            // "pick colour = gre" selects Green by a lowercase prefix. "tap delete" hits the
            // disabled button and only reports it, and each line returns true.
            foreach (string line in new[] { "type name = Grace", "toggle dark", "pick colour = gre", "type price = 4", "tap Greet", "tap delete", "tap Banana" })
                Assert.True(await session.Run(line));
            HomeModel model = (HomeModel)(await Page()).BindingContext;
            // The typed price 4 reaches the nullable double model property as 4d.
            Assert.Equal(("Grace", true, 4d), (model.Name, model.Dark, model.Price));
            string screen = await session.Screen();
            Assert.Contains("Colour: <Green>", screen);
            Assert.Contains("Hello Grace", screen);
            // "*" marks the selected collection item, while unselected items show "-".
            Assert.Contains("* Banana", screen);
            Assert.Contains("? Delete is disabled", output.ToString());
        }
    }

    [Fact]
    public async Task FlyoutEntriesQuestionsBackAndQuit()
    {
        (Session session, StringWriter output) = await Start();
        using (session)
        {
            TestApp app = (TestApp)Application.Current!;
            // A bare line names a flyout entry by its title.
            await session.Run("Locked");
            Assert.Contains("? Locked is disabled", output.ToString());
            await session.Run("open settings");
            SettingsPage settings = Assert.IsType<SettingsPage>(await Page());

            await session.Run("tap Reset");
            Assert.Contains("! alert: Reset - Reset all? [Yes | No]", output.ToString());
            await session.Run("yes");
            Assert.Equal("Reset done", settings.Result.Text);

            await session.Run("toggle remember");
            await session.Run("tap Printer B");
            Assert.Equal((true, "Printer B"), await Ui(() => (settings.Remember.IsChecked == true, settings.Printers.SelectedItem)));

            await session.Run("tap details");
            Assert.IsType<DetailsPage>(await Page());
            await session.Run("back");
            // Back returns to the very same settings instance, not a new one.
            Assert.Same(settings, await Page());

            // A page the app opens by itself, with no line typed, is shown as it comes.
            await session.Run("tap later");
            // The first "== DetailsPage ==" header came from "tap details", so a second one means
            // the delayed navigation was printed.
            int Shown() => output.ToString().Split("== DetailsPage ==").Length - 1;
            // Polls up to 50 times at 100 ms, about five seconds, for the delayed page to appear.
            for (int i = 0; i < 50 && Shown() < 2; i++) await Task.Delay(100);
            Assert.Equal(2, Shown());
            Assert.IsType<DetailsPage>(await Page());

            // Lines from a script; its end quits the app.
            await session.RunAll(new StringReader("back\nHome"));
            Assert.IsType<HomePage>(await Page());
            Assert.Equal(["sleep"], app.Lifecycle);
        }
    }
}
