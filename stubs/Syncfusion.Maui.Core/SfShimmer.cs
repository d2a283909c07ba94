// Stand-in for the vendor's Syncfusion.Maui.Shimmer.SfShimmer: shows a placeholder view while IsActive, else its Content.
namespace Syncfusion.Maui.Shimmer;

public enum ShimmerType { CirclePersona, SquarePersona, Profile, Article, Video, Feed, Shopping, Custom }

public class SfShimmer : ContentView
{
    public static readonly BindableProperty IsActiveProperty = BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(SfShimmer), true);
    public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(ShimmerType), typeof(SfShimmer), ShimmerType.CirclePersona);
    public static readonly BindableProperty CustomViewProperty = BindableProperty.Create(nameof(CustomView), typeof(View), typeof(SfShimmer), null);

    /// <summary>Whether the placeholder is shown instead of the content.</summary>
    public bool IsActive { get => (bool)GetValue(IsActiveProperty); set => SetValue(IsActiveProperty, value); }
    public ShimmerType Type { get => (ShimmerType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }

    /// <summary>The placeholder view drawn while active.</summary>
    public View? CustomView { get => (View?)GetValue(CustomViewProperty); set => SetValue(CustomViewProperty, value); }
}
