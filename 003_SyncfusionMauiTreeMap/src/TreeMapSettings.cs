using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// Text appearance of TreeMap labels (headers, legend, tooltip, items).
    /// </summary>
    public class TreeMapTextStyle : Element
    {
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TreeMapTextStyle), Colors.Black);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TreeMapTextStyle), 12d);

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(TreeMapTextStyle), null);

        /// <summary>Gets or sets the text color.</summary>
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        /// <summary>Gets or sets the font size.</summary>
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        /// <summary>Gets or sets the font family.</summary>
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    }

    /// <summary>
    /// Base of the brush settings; gives no brush, so the items keep their default fill.
    /// </summary>
    public class TreeMapBrushSettings : Element
    {
        /// <summary>
        /// Gets the brush of the item at <paramref name="index"/> among its siblings, or null for the default fill.
        /// </summary>
        internal virtual Brush? GetBrush(int index) => null;
    }

    /// <summary>
    /// Fills items from a palette: the n-th item of a group takes the n-th brush, repeating the palette.
    /// </summary>
    public class TreeMapPaletteBrushSettings : TreeMapBrushSettings
    {
        public static readonly BindableProperty BrushesProperty = BindableProperty.Create(nameof(Brushes), typeof(IList<Brush>), typeof(TreeMapPaletteBrushSettings), null, defaultValueCreator: bindable => new List<Brush>());

        /// <summary>Gets or sets the palette.</summary>
        public IList<Brush> Brushes { get => (IList<Brush>)GetValue(BrushesProperty); set => SetValue(BrushesProperty, value); }

        internal override Brush? GetBrush(int index) => Brushes is { Count: > 0 } brushes ? brushes[index % brushes.Count] : null;
    }

    /// <summary>
    /// Layout and look of the leaf items.
    /// </summary>
    public class TreeMapLeafItemSettings : Element
    {
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(TreeMapLeafItemSettings), 2d);

        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(TreeMapLeafItemSettings), null);

        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(double), typeof(TreeMapLeafItemSettings), 1d);

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(TreeMapTextStyle), typeof(TreeMapLeafItemSettings), null, defaultValueCreator: bindable => new TreeMapTextStyle());

        /// <summary>Gets or sets the gap between neighbouring leaf items.</summary>
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }

        /// <summary>Gets or sets the outline brush of a leaf item.</summary>
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }

        /// <summary>Gets or sets the outline width of a leaf item.</summary>
        public double StrokeWidth { get => (double)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }

        /// <summary>Gets or sets the text style of the leaf labels.</summary>
        public TreeMapTextStyle TextStyle { get => (TreeMapTextStyle)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
    }

    /// <summary>
    /// The legend: one entry per top-level item with its fill.
    /// </summary>
    public class TreeMapLegendSettings : Element
    {
        public static readonly BindableProperty ShowLegendProperty = BindableProperty.Create(nameof(ShowLegend), typeof(bool), typeof(TreeMapLegendSettings), false);

        public static readonly BindableProperty PlacementProperty = BindableProperty.Create(nameof(Placement), typeof(LegendPlacement), typeof(TreeMapLegendSettings), LegendPlacement.Top);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(TreeMapLegendSettings), null);

        public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(Layout), typeof(TreeMapLegendSettings), null);

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(TreeMapTextStyle), typeof(TreeMapLegendSettings), null, defaultValueCreator: bindable => new TreeMapTextStyle());

        /// <summary>Gets or sets whether the legend is shown.</summary>
        public bool ShowLegend { get => (bool)GetValue(ShowLegendProperty); set => SetValue(ShowLegendProperty, value); }

        /// <summary>Gets or sets where the legend is placed.</summary>
        public LegendPlacement Placement { get => (LegendPlacement)GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }

        /// <summary>Gets or sets the template of a legend entry (its binding context is the entry's <see cref="TreeMapItemInfo"/>).</summary>
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        /// <summary>Gets or sets the layout that holds templated legend entries.</summary>
        public Layout ItemsLayout { get => (Layout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }

        /// <summary>Gets or sets the text style of the legend entries.</summary>
        public TreeMapTextStyle TextStyle { get => (TreeMapTextStyle)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
    }

    /// <summary>
    /// The drill-down header (the path from the top to the shown group).
    /// </summary>
    public class TreeMapDrillDownHeaderSettings : Element
    {
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Color), typeof(TreeMapDrillDownHeaderSettings), Colors.Transparent);

        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(double), typeof(TreeMapDrillDownHeaderSettings), 40d);

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(TreeMapTextStyle), typeof(TreeMapDrillDownHeaderSettings), null, defaultValueCreator: bindable => new TreeMapTextStyle());

        /// <summary>Gets or sets the header background.</summary>
        public Color Background { get => (Color)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }

        /// <summary>Gets or sets the header height.</summary>
        public double Height { get => (double)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }

        /// <summary>Gets or sets the header text style.</summary>
        public TreeMapTextStyle TextStyle { get => (TreeMapTextStyle)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
    }

    /// <summary>
    /// The tooltip shown for a tapped item.
    /// </summary>
    public class TreeMapToolTipSettings : Element
    {
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(TreeMapToolTipSettings), null, defaultValueCreator: bindable => new SolidColorBrush(Colors.Black));

        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(TreeMapToolTipSettings), null);

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(TreeMapTextStyle), typeof(TreeMapToolTipSettings), null, defaultValueCreator: bindable => new TreeMapTextStyle { TextColor = Colors.White });

        /// <summary>Gets or sets the tooltip background.</summary>
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }

        /// <summary>Gets or sets the tooltip outline.</summary>
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }

        /// <summary>Gets or sets the tooltip text style.</summary>
        public TreeMapTextStyle TextStyle { get => (TreeMapTextStyle)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
    }

    /// <summary>
    /// One grouping level: items are grouped by the value of <see cref="GroupPath"/>, and each group is drawn
    /// with a header of <see cref="HeaderHeight"/> above its children.
    /// </summary>
    public class TreeMapLevel : Element
    {
        public static readonly BindableProperty GroupPathProperty = BindableProperty.Create(nameof(GroupPath), typeof(string), typeof(TreeMapLevel), string.Empty);

        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(TreeMapLevel), null);

        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(TreeMapLevel), null);

        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(double), typeof(TreeMapLevel), 1d);

        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(TreeMapLevel), 2d);

        public static readonly BindableProperty HeaderHeightProperty = BindableProperty.Create(nameof(HeaderHeight), typeof(double), typeof(TreeMapLevel), 20d);

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(TreeMapTextStyle), typeof(TreeMapLevel), null, defaultValueCreator: bindable => new TreeMapTextStyle());

        /// <summary>Gets or sets the name of the data property whose value groups the items.</summary>
        public string GroupPath { get => (string)GetValue(GroupPathProperty); set => SetValue(GroupPathProperty, value); }

        /// <summary>Gets or sets the fill of this level's groups.</summary>
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }

        /// <summary>Gets or sets the outline brush of this level's groups.</summary>
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }

        /// <summary>Gets or sets the outline width of this level's groups.</summary>
        public double StrokeWidth { get => (double)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }

        /// <summary>Gets or sets the gap between neighbouring groups of this level.</summary>
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }

        /// <summary>Gets or sets the height of the header drawn above a group's children.</summary>
        public double HeaderHeight { get => (double)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }

        /// <summary>Gets or sets the header text style.</summary>
        public TreeMapTextStyle TextStyle { get => (TreeMapTextStyle)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
    }
}
