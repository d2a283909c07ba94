namespace PrintCostCalculator3d.Controls
{
    /// <summary>
    /// Overlay laid over a feature of the Pro version: shows <see cref="ContentText"/>. Its look is the
    /// "ProOnlyFeatureLockedControlTemplate" that Themes/DefaultTheme.xaml sets through an implicit style.
    /// </summary>
    public class ProFeatureLockedGridView : TemplatedView
    {
        public static readonly BindableProperty ContentTextProperty =
            BindableProperty.Create(nameof(ContentText), typeof(string), typeof(ProFeatureLockedGridView), string.Empty);

        public string ContentText
        {
            get => (string)GetValue(ContentTextProperty);
            set => SetValue(ContentTextProperty, value);
        }
    }

    /// <summary>
    /// Pro overlay with a button (e.g. "Go Pro" bound to GetProVersionCommand); its look is the
    /// "ProOnlyFeatureLockedUpgradeControlTemplate" of Themes/DefaultTheme.xaml.
    /// </summary>
    public class ProFeatureLockedUpgradeGridView : ProFeatureLockedGridView
    {
        public static readonly BindableProperty ButtonTextProperty =
            BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(ProFeatureLockedUpgradeGridView), string.Empty);

        public static readonly BindableProperty ButtonCommandProperty =
            BindableProperty.Create(nameof(ButtonCommand), typeof(System.Windows.Input.ICommand), typeof(ProFeatureLockedUpgradeGridView));

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public System.Windows.Input.ICommand? ButtonCommand
        {
            get => (System.Windows.Input.ICommand?)GetValue(ButtonCommandProperty);
            set => SetValue(ButtonCommandProperty, value);
        }
    }
}
