// Stand-in for the control vendor's SfAvatarView (Syncfusion.Maui.Core): shows the ImageSource, or the initials of
// AvatarName (one or two characters) when there is no image.
namespace Syncfusion.Maui.Core;

public enum ContentType { Default, Initials, Custom, Group }

public enum InitialsType { SingleCharacter, DoubleCharacter }

public class SfAvatarView : SfContentView
{
    public static readonly BindableProperty AvatarNameProperty = Prop.Of<SfAvatarView, string?>(nameof(AvatarName), null, changed: (a, _, _) => a.Update());
    public static readonly BindableProperty ImageSourceProperty = Prop.Of<SfAvatarView, ImageSource?>(nameof(ImageSource), null, changed: (a, _, _) => a.Update());
    public static readonly BindableProperty ContentTypeProperty = Prop.Of<SfAvatarView, ContentType>(nameof(ContentType), ContentType.Default, changed: (a, _, _) => a.Update());
    public static readonly BindableProperty InitialsTypeProperty = Prop.Of<SfAvatarView, InitialsType>(nameof(InitialsType), InitialsType.SingleCharacter, changed: (a, _, _) => a.Update());
    public static readonly BindableProperty InitialsColorProperty = Prop.Of<SfAvatarView, Color?>(nameof(InitialsColor));
    public static readonly BindableProperty FontSizeProperty = Prop.Of<SfAvatarView, double>(nameof(FontSize), 14d);
    /// <summary>
    /// CornerRadius and Stroke are stored but never applied, so this stub draws the avatar with no
    /// border and no rounding, unlike the vendor's control, which draws both.
    /// </summary>
    public static readonly BindableProperty CornerRadiusProperty = Prop.Of<SfAvatarView, CornerRadius>(nameof(CornerRadius));
    public static readonly BindableProperty StrokeProperty = Prop.Of<SfAvatarView, Brush?>(nameof(Stroke));

    readonly Label initials = new() { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
    readonly Image image = new() { Aspect = Aspect.AspectFill };

    public SfAvatarView()
    {
        initials.SetBinding(Label.TextColorProperty, new Binding(nameof(InitialsColor), source: this));
        initials.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
        Update();
    }

    public string? AvatarName { get => (string?)GetValue(AvatarNameProperty); set => SetValue(AvatarNameProperty, value); }
    public ImageSource? ImageSource { get => (ImageSource?)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    public ContentType ContentType { get => (ContentType)GetValue(ContentTypeProperty); set => SetValue(ContentTypeProperty, value); }
    public InitialsType InitialsType { get => (InitialsType)GetValue(InitialsTypeProperty); set => SetValue(InitialsTypeProperty, value); }
    public Color? InitialsColor { get => (Color?)GetValue(InitialsColorProperty); set => SetValue(InitialsColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }

    void Update()
    {
        if (ImageSource is not null && ContentType != ContentType.Initials)
        {
            image.Source = ImageSource;
            Content = image;
            return;
        }
        var words = (AvatarName ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        initials.Text = words.Length == 0 ? "" : InitialsType == InitialsType.DoubleCharacter && words.Length > 1
            ? $"{char.ToUpper(words[0][0])}{char.ToUpper(words[^1][0])}"
            : InitialsType == InitialsType.DoubleCharacter && words[0].Length > 1 ? words[0][..2].ToUpper() : char.ToUpper(words[0][0]).ToString();
        Content = initials;
    }
}
