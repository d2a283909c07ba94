using Syncfusion.Maui.Core;
using Syncfusion.Maui.Expander;

namespace SharedMauiXamlStylesLibrary.Syncfusion
{
    /// <summary>
    /// A busy indicator driven by a view model's busy flag: <see cref="IsBusy"/> runs the indicator.
    /// </summary>
    public class SfBusyIndicatorExt : SfBusyIndicator
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfBusyIndicatorExt), false,
            propertyChanged: (b, o, n) => ((SfBusyIndicatorExt)b).IsRunning = (bool)n);
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(SfBusyIndicatorExt), AnimationType.Gear);

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        /// <summary>The animation the indicator plays while running.</summary>
        public AnimationType AnimationType { get => (AnimationType)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }
    }

    /// <summary>
    /// The shared expander of the calculator's settings sections (a header that shows or hides its content).
    /// </summary>
    public class SfExpanderExt : SfExpander
    {
    }
}
