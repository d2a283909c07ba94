using TelmeNia.Shared.FontIcons;
using Microsoft.Maui.Devices;
using System.Diagnostics;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListViewItemTemplates : ResourceDictionary
{
	public ListViewItemTemplates()
	{
#if DEBUG
        try
        {
            InitializeComponent();
        }
        catch (Exception)
        {
            Debugger.Break();
            throw;
        }
#else
        InitializeComponent();
#endif
    }

    internal DataTemplate CreateFile3dItemTemplate() => new(() =>
    {
        bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;

        Span CreateIconSpan(string glyph) => new()
        {
            Text = glyph,
            Style = GetResource<Style>("Style.Core.Span.Icon.MaterialDesign"),
            FontSize = isPhone ? 10 : 14,
        };

        Grid grid = new()
        {
            StyleId = "grid",
            Padding = new Thickness(16, 12),
            ColumnSpacing = 16,
            RowSpacing = 2,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(isPhone ? 72 : 120),
                new ColumnDefinition(),
            },
        };

        // Thumbnail of the model
        Image image = new()
        {
            HeightRequest = isPhone ? 60 : 100,
            Margin = new Thickness(3.5, 1.5, 0, 0),
            Aspect = Aspect.AspectFill,
            Style = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = new Binding("Image", converter: GetResource<IValueConverter>("ByteArrayToImageConverter")),
                    },
                },
            },
        };
        Grid.SetRowSpan(image, 3);
        grid.Children.Add(image);

        // Placeholder shown when no image is available
        DataTrigger emptyImageTrigger = new(typeof(Border))
        {
            Binding = new Binding("Image.Length"),
            Value = "0",
            Setters =
            {
                new Setter { Property = VisualElement.IsVisibleProperty, Value = true },
            },
        };
        Border placeholder = new()
        {
            Style = new Style(typeof(Border))
            {
                BasedOn = GetResource<Style>("Style.Core.Border.PanelCardView"),
                Triggers = { emptyImageTrigger },
                Setters =
                {
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = false },
                },
            },
            Content = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetResource<Style>("Style.Core.Label.Icon.MaterialDesign"),
                Text = MaterialIcons.CameraOffOutline,
            },
        };
        Grid.SetRowSpan(placeholder, 3);
        grid.Children.Add(placeholder);

        Label nameLabel = new()
        {
            LineBreakMode = LineBreakMode.WordWrap,
            Style = GetResource<Style>("Style.Core.Label.Medium"),
        };
        nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
        grid.Add(nameLabel, 1, 0);

        Span printTimeSpan = new();
        printTimeSpan.SetBinding(Span.TextProperty, new Binding("PrintTime", converter: GetResource<IValueConverter>("DoubleHoursToTimeSpanConverter")));
        Label printTimeLabel = new()
        {
            Margin = new Thickness(16, 4),
            Style = GetResource<Style>("Style.Core.Label.Default"),
            LineBreakMode = LineBreakMode.NoWrap,
            FormattedText = new FormattedString
            {
                Spans =
                {
                    CreateIconSpan(MaterialIcons.AvTimer),
                    new Span { Text = " " },
                    printTimeSpan,
                },
            },
        };
        grid.Add(printTimeLabel, 1, 1);

        Span volumeSpan = new();
        volumeSpan.SetBinding(Span.TextProperty, new Binding("Volume", stringFormat: "{0:N2} cm³"));
        Label volumeLabel = new()
        {
            Margin = new Thickness(16, 4),
            Style = GetResource<Style>("Style.Core.Label.Default"),
            LineBreakMode = LineBreakMode.NoWrap,
            FormattedText = new FormattedString
            {
                Spans =
                {
                    CreateIconSpan(MaterialIcons.CubeOutline),
                    new Span { Text = " " },
                    volumeSpan,
                },
            },
        };
        grid.Add(volumeLabel, 1, 2);

        return grid;
    });

    T? GetResource<T>(string key) where T : class =>
        TryGetValue(key, out object? value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false)
            ? value as T
            : null;
}
