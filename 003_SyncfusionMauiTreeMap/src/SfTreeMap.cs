using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Themes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Point = Microsoft.Maui.Graphics.Point;
using Path = Microsoft.Maui.Controls.Shapes.Path;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// Represents a TreeMap display the small rectangles without children nodes and display the large rectangles with children nodes grouped together.
    /// </summary>
    public class SfTreeMap : SfView, ITreeMapItemInfo, ITreeMapInfo, ITreeMapHeaderInfo, IParentThemeElement, IThemeElement
    {
        #region Bindable Property

        /// <summary>
        /// Identifies the <see cref="DataSource"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(object), typeof(SfTreeMap), default(object), BindingMode.OneWay, propertyChanged: OnDataSourceChanged, defaultValueCreator: bindable => null);

        /// <summary>
        /// Identifies the <see cref="RangeColorValuePath"/> bindable property.
        /// </summary>
        public static readonly BindableProperty RangeColorValuePathProperty =
            BindableProperty.Create(nameof(RangeColorValuePath), typeof(string), typeof(SfTreeMap), null, BindingMode.OneWay, defaultValueCreator: bindable => string.Empty);

        /// <summary>
        /// Identifies the <see cref="SelectedItemStrokeWidthProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedItemStrokeWidthProperty =
            BindableProperty.Create(nameof(SelectedItemStrokeWidth), typeof(double), typeof(SfTreeMap), null, BindingMode.OneWay, propertyChanged: OnSelectedItemStrokeWidthChanged, defaultValueCreator: bindable => 2d);

        /// <summary>
        /// Identifies the <see cref="SelectedItemStrokeProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedItemStrokeProperty =
            BindableProperty.Create(nameof(SelectedItemStroke), typeof(Brush), typeof(SfTreeMap), default(Brush), BindingMode.OneWay, propertyChanged: OnSelectedItemStrokeChanged, defaultValueCreator: bindable => new SolidColorBrush(Color.FromArgb("#1C1B1F")));

        /// <summary>
        /// Identifies the <see cref="LayoutTypeProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LayoutTypeProperty =
            BindableProperty.Create(nameof(LayoutType), typeof(LayoutType), typeof(SfTreeMap), null, BindingMode.OneWay, propertyChanged: OnLayoutTypeChanged, defaultValueCreator: bindable => LayoutType.Squarified);

        /// <summary>
        /// Identifies the <see cref="LeafItemBrushSettingsProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LeafItemBrushSettingsProperty =
            BindableProperty.Create(nameof(LeafItemBrushSettings), typeof(TreeMapBrushSettings), typeof(SfTreeMap), default(TreeMapBrushSettings), BindingMode.OneWay, propertyChanged: OnLeafItemBrushSettingsChanged, defaultValueCreator: bindable => new TreeMapBrushSettings());

        /// <summary>
        /// Identifies the <see cref="LeafItemSettingsProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LeafItemSettingsProperty =
            BindableProperty.Create(nameof(LeafItemSettings), typeof(TreeMapLeafItemSettings), typeof(SfTreeMap), default(TreeMapLeafItemSettings), BindingMode.OneWay, propertyChanged: OnLeafItemSettingsChanged, defaultValueCreator: bindable => new TreeMapLeafItemSettings());

        /// <summary>
        /// Identifies the <see cref="LegendSettingsProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LegendSettingsProperty =
            BindableProperty.Create(nameof(LegendSettings), typeof(TreeMapLegendSettings), typeof(SfTreeMap), default(TreeMapLegendSettings), BindingMode.OneWay, propertyChanged: OnLegendSettingsChanged, defaultValueCreator: bindable => new TreeMapLegendSettings());

        /// <summary>
        /// Identifies the <see cref="DrillDownHeaderSettingsProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DrillDownHeaderSettingsProperty =
            BindableProperty.Create(nameof(DrillDownHeaderSettings), typeof(TreeMapDrillDownHeaderSettings), typeof(SfTreeMap), default(TreeMapDrillDownHeaderSettings), BindingMode.OneWay, propertyChanged: OnDrillDownHeaderChanged, defaultValueCreator: bindable => new TreeMapDrillDownHeaderSettings());

        /// <summary>
        /// Identifies the <see cref="LevelsProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LevelsProperty =
            BindableProperty.Create(nameof(Levels), typeof(ObservableCollection<TreeMapLevel>), typeof(SfTreeMap), default(ObservableCollection<TreeMapLevel>), BindingMode.OneWay, propertyChanged: OnLevelsChanged, defaultValueCreator: bindable => new ObservableCollection<TreeMapLevel>());

        /// <summary>
        /// Identifies the <see cref="SelectedItemsProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(nameof(SelectedItems), typeof(ObservableCollection<TreeMapItemInfo>), typeof(SfTreeMap), default(ObservableCollection<TreeMapItemInfo>), BindingMode.OneWay, propertyChanged: OnSelectedItemsChanged, defaultValueCreator: bindable => new ObservableCollection<TreeMapItemInfo>());

        /// <summary>
        /// Identifies the <see cref="SelectionModeProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfTreeMap), null, BindingMode.OneWay, propertyChanged: OnSelectionModeChanged, defaultValueCreator: bindable => SelectionMode.Single);

        /// <summary>
        /// Identifies the <see cref="ShowToolTipProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowToolTipProperty =
            BindableProperty.Create(nameof(ShowToolTip), typeof(bool), typeof(SfTreeMap), null, BindingMode.OneWay, propertyChanged: OnShowToolTipChanged, defaultValueCreator: bindable => false);

        /// <summary>
        /// Identifies the <see cref="ToolTipSettingsProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ToolTipSettingsProperty =
            BindableProperty.Create(nameof(ToolTipSettings), typeof(TreeMapToolTipSettings), typeof(SfTreeMap), default(TreeMapToolTipSettings), BindingMode.OneWay, propertyChanged: OnToolTipSettingsChanged, defaultValueCreator: bindable => new TreeMapToolTipSettings());

        /// <summary>
        /// Identifies the <see cref="PrimaryValuePathProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty PrimaryValuePathProperty =
            BindableProperty.Create(nameof(PrimaryValuePath), typeof(string), typeof(SfTreeMap), default(string), BindingMode.OneWay, defaultValueCreator: bindable => string.Empty);

        /// <summary>
        /// Identifies the <see cref="LeafItemTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LeafItemTemplateProperty =
            BindableProperty.Create(nameof(LeafItemTemplate), typeof(DataTemplate), typeof(SfTreeMap), default(DataTemplate), BindingMode.OneWay, defaultValueCreator: bindable => null);

        /// <summary>
        /// Identifies the <see cref="ToolTipTemplateProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ToolTipTemplateProperty =
            BindableProperty.Create(nameof(ToolTipTemplate), typeof(DataTemplate), typeof(SfTreeMap), default(DataTemplate), BindingMode.OneWay, defaultValueCreator: bindable => null);

        /// <summary>
        /// Identifies the <see cref="EnableDrillDownProperty"/> bindable property.
        /// </summary>
        public static readonly BindableProperty EnableDrillDownProperty =
            BindableProperty.Create(nameof(EnableDrillDown), typeof(bool), typeof(SfTreeMap), null, BindingMode.OneWay, propertyChanged: OnEnableDrillDownChanged, defaultValueCreator: bindable => false);

        public static readonly BindableProperty GroupItemBrushSettingsProperty =
            BindableProperty.Create(nameof(GroupItemBrushSettings), typeof(TreeMapPaletteBrushSettings), typeof(SfTreeMap), default(TreeMapPaletteBrushSettings), BindingMode.OneWay, defaultValueCreator: bindable => new TreeMapPaletteBrushSettings());

        internal static readonly BindableProperty GroupItemBrushProperty =
            BindableProperty.Create(nameof(GroupItemBrush), typeof(Brush), typeof(SfTreeMap), default(Brush), BindingMode.OneWay, defaultValueCreator: bindable => null);

        internal static readonly BindableProperty HoveredItemStrokeProperty =
           BindableProperty.Create(nameof(HoveredItemStroke), typeof(Brush), typeof(SfTreeMap), default(Brush), BindingMode.OneWay, defaultValueCreator: bindable => null);

        internal static readonly BindableProperty SelectedItemHoverStrokeProperty =
           BindableProperty.Create(nameof(SelectedItemHoverStroke), typeof(Brush), typeof(SfTreeMap), default(Brush), BindingMode.OneWay, defaultValueCreator: bindable => null);

        internal static readonly BindableProperty KeyboardFocusedStrokeProperty =
            BindableProperty.Create(nameof(KeyboardFocusedStroke), typeof(Brush), typeof(SfTreeMap), default(Brush), BindingMode.OneWay, defaultValueCreator: bindable => null);
        #endregion

        #region Fields
        TreeMapVerticalStackLayout? layout;

        TreeMapLayout? treeMapLayout;

        DrillDownHeaderLayout? headerLayout;

        LegendLayout? legendLayout;

        TreeMapEngine? treeMapEngine;

        List<TreeMapItem>? items;

        TreeMapItem? drillDownItem;

        Size viewSize;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a TreeMap element selection is changed.
        /// </summary>
        public event EventHandler<TreeMapSelectionChangedEventArgs>? SelectionChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value that indicates the data source for the TreeMap.
        /// </summary>
        public object DataSource
        {
            get { return GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the path of the range color value against which the range color will be applied to the <see cref="SfTreeMap"/>.
        /// </summary>
        public string RangeColorValuePath
        {
            get { return (string)GetValue(RangeColorValuePathProperty); }
            set { SetValue(RangeColorValuePathProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the stroke width of the selected TreeMap item.
        /// </summary>
        public double SelectedItemStrokeWidth
        {
            get { return (double)GetValue(SelectedItemStrokeWidthProperty); }
            set { SetValue(SelectedItemStrokeWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the stroke fill of the selected TreeMap item.
        /// </summary>
        public Brush SelectedItemStroke
        {
            get { return (Brush)GetValue(SelectedItemStrokeProperty); }
            set { SetValue(SelectedItemStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of layout used to represent the TreeMap items.
        /// </summary>
        public LayoutType LayoutType
        {
            get { return (LayoutType)GetValue(LayoutTypeProperty); }
            set { SetValue(LayoutTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush settings for TreeMap leaf items.
        /// </summary>
        public TreeMapBrushSettings LeafItemBrushSettings
        {
            get { return (TreeMapBrushSettings)GetValue(LeafItemBrushSettingsProperty); }
            set { SetValue(LeafItemBrushSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the settings used to customize leaf items.
        /// </summary>
        /// <remarks>
        /// Leaf items are those representing the deepest levels in a TreeMap hierarchy, and these settings allow you to modify their appearance and behavior.
        /// </remarks>
        public TreeMapLeafItemSettings LeafItemSettings
        {
            get { return (TreeMapLeafItemSettings)GetValue(LeafItemSettingsProperty); }
            set { SetValue(LeafItemSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the settings used to customize the legend.
        /// </summary>
        public TreeMapLegendSettings LegendSettings
        {
            get { return (TreeMapLegendSettings)GetValue(LegendSettingsProperty); }
            set { SetValue(LegendSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the settings used to customize the DrillDown header.
        /// </summary>
        public TreeMapDrillDownHeaderSettings DrillDownHeaderSettings
        {
            get { return (TreeMapDrillDownHeaderSettings)GetValue(DrillDownHeaderSettingsProperty); }
            set { SetValue(DrillDownHeaderSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection object that configures levels in the treemap.
        /// </summary>
        public ObservableCollection<TreeMapLevel> Levels
        {
            get { return (ObservableCollection<TreeMapLevel>)GetValue(LevelsProperty); }
            set { SetValue(LevelsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the collection of selected TreeMap items.
        /// </summary>
        public ObservableCollection<TreeMapItemInfo> SelectedItems
        {
            get { return (ObservableCollection<TreeMapItemInfo>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the <see cref="SelectionMode" /> of the <see cref="SfTreeMap" />.
        /// </summary>
        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the visibility of the <see cref="ToolTip"/>.
        /// </summary>
        public bool ShowToolTip
        {
            get { return (bool)GetValue(ShowToolTipProperty); }
            set { SetValue(ShowToolTipProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the settings used to customize the tooltip.
        /// </summary>
        public TreeMapToolTipSettings ToolTipSettings
        {
            get { return (TreeMapToolTipSettings)GetValue(ToolTipSettingsProperty); }
            set { SetValue(ToolTipSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates the name of the's property which contains primary value.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> that contain primary value. The default valus is<see cref="string.Empty"/>.
        /// </value>
        public string PrimaryValuePath
        {
            get { return (string)GetValue(PrimaryValuePathProperty); }
            set { SetValue(PrimaryValuePathProperty, value); }
        }

        /// <summary>
        /// Gets or sets data template for TreeMap's leaf item view templates.
        /// </summary>
        /// <value>
        /// A <see cref="DataTemplate"/> that contains custom views for the <see cref="SfTreeMap"/> leaf items. The default value is <see langword="null"/>.
        /// </value>
        public DataTemplate LeafItemTemplate
        {
            get { return (DataTemplate)GetValue(LeafItemTemplateProperty); }
            set { SetValue(LeafItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets data template for ToolTip's view templates.
        /// </summary>
        /// <value>
        /// A <see cref="DataTemplate"/> that contains custom views for the <see cref="SfTreeMap"/> tooltip. The default value is <see langword="null"/>.
        /// </value>
        /// <remarks>
        /// ToolTip's content and size is defined from <see cref="TreeMapToolTipSettings"/>, in addition custom views can be provided for <see cref="ToolTip"/> using <see cref="ToolTipTemplate"/> property.
        /// Note that applying custom view takes precedence over <see cref="SfTreeMap"/> default view.
        /// </remarks>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <treeMap:SfTreeMap ShowToolTip="True">
        ///     <treeMap:SfTreeMap.ToolTipTemplate>
        ///         <DataTemplate>
        ///             <Grid WidthRequest="400"
        ///                   HeightRequest="320"  
        ///                   RowDefinitions="2*,*,*,*"  
        ///                   ColumnDefinitions="*,* ">
        ///                 <Grid Grid.Row="0" 
        ///                       ColumnSpan="2"
        ///                       Background="Transparent"
        ///                       HorizontalOptions="FillAndExpand" 
        ///                       ColumnDefinitions="*,*">
        ///                     <Grid HorizontalOptions="Start" 
        ///                           Grid.Column="0">
        ///                         <Ellipse StrokeThickness="1.5"  
        ///                                  Fill="#f59e0b"
        ///                                  WidthRequest="18" 
        ///                                  HeightRequest="18"
        ///                                  HorizontalOptions="Start" 
        ///                                  VerticalOptions="Start"/>*
        ///                         <Label Text="{Binding Item[Name]}" 
        ///                                FontSize="16"  
        ///                                FontFamily="Roboto Medium"
        ///                                FontAttributes="Bold" 
        ///                                TextColor="#0f172a" 
        ///                                Grid.Column="0"
        ///                                LineBreakMode="WordWrap"
        ///                                MaximumWidthRequest="120" 
        ///                                HorizontalOptions="Start"        
        ///                                VerticalTextAlignment="Center"/>
        ///                     </Grid>
        ///                     <Label Text="{Binding Item[Tree Percentage]}" 
        ///                            FontSize="12" 
        ///                            TextColor="#64748b"
        ///                            Grid.Column="1" 
        ///                            LineBreakMode="WordWrap"
        ///                            MaximumWidthRequest="120" 
        ///                            HorizontalOptions="End"
        ///                            VerticalTextAlignment="Center"/>
        ///                 </Grid>
        ///                 <Border  BackgroundColor="#f1f5f9"
        ///                          Grid.Row="1" 
        ///                          StrokeThickness="0" 
        ///                          Grid.ColumnSpan="2"
        ///                          HeightRequest="40"
        ///                          WidthRequest="400"
        ///                          StrokeShape="RoundRectangle 8">
        ///                     <Grid Padding="5" 
        ///                           ColumnSpacing="0">
        ///                         <Grid.ColumnDefinitions>
        ///                             <ColumnDefinition Width="*"/>
        ///                             <ColumnDefinition Width="*"/>
        ///                         </Grid.ColumnDefinitions>
        ///                         <!-- Volume -->
        ///                         <Grid Grid.Column="0">
        ///                             <Grid.RowDefinitions>
        ///                                 <RowDefinition Height="20"/>
        ///                                 <RowDefinition Height="20"/>
        ///                             </Grid.RowDefinitions>
        ///                             <Ellipse StrokeThickness="1.5"  
        ///                                      Fill="#5A81EC"
        ///                                      WidthRequest="18" 
        ///                                      HeightRequest="18"
        ///                                      HorizontalOptions="Center" 
        ///                                      VerticalOptions="Center"/>
        ///                             <Label Text="Volume" 
        ///                                    FontSize="12"
        ///                                    TextColor="#64748b" 
        ///                                    HorizontalTextAlignment="Center" 
        ///                                    Grid.Row="1"/>
        ///                         </Grid>
        ///                         <Grid Grid.Column="2">
        ///                             <Grid.ColumnDefinitions>
        ///                                 <ColumnDefinition Width="*"/>
        ///                                 <ColumnDefinition Width="Auto"/>
        ///                             </Grid.ColumnDefinitions>
        ///                             <Grid.RowDefinitions>
        ///                                 <RowDefinition Height="20"/>
        ///                                 <RowDefinition Height="20"/>
        ///                             </Grid.RowDefinitions>
        ///                             <!-- Price -->             
        ///                             <Ellipse StrokeThickness="1.5"  
        ///                                      Fill="#74C785" 
        ///                                      WidthRequest="18" 
        ///                                      HeightRequest="18"
        ///                                      HorizontalOptions="Center" 
        ///                                      VerticalOptions="Center"
        ///                                      Grid.Column="0"/>
        ///                             <Label Text="Price" 
        ///                                    FontSize="12"  
        ///                                    TextColor="#64748b"
        ///                                    HorizontalTextAlignment="Start" 
        ///                                    Grid.Row="1" 
        ///                                    Grid.Column="0"/>
        ///                         </Grid>
        ///                     </Grid>
        ///                 </Border>
        ///                 <!-- Labels -->
        ///                 <Label Text="{Binding Item[Volume]}" 
        ///                        FontSize="14" 
        ///                        FontAttributes="Bold"
        ///                        FontFamily="Roboto Medium" 
        ///                        TextColor="#0f172a"
        ///                        Grid.Row="2" 
        ///                        Grid.Column="0" 
        ///                        HorizontalOptions="Start"/>
        ///                
        ///                 <Label Text="{Binding Item[Price]}" 
        ///                        FontSize="14" 
        ///                        FontAttributes="Bold"
        ///                        FontFamily="Roboto Medium" 
        ///                        TextColor="#0f172a"
        ///                        Grid.Row="2" 
        ///                        Grid.Column="1" 
        ///                        HorizontalOptions="End"/>
        ///                 <!-- Divider -->
        ///                 <BoxView Color="#cbd5e1"
        ///                          Grid.Row="3" 
        ///                          Grid.ColumnSpan="2" 
        ///                          VerticalOptions="End"
        ///                          HorizontalOptions="FillAndExpand" 
        ///                          HeightRequest="1"
        ///                          Margin="0,10,0,0"/>
        ///             </Grid>
        ///         </DataTemplate>
        ///     </treeMap:SfTreeMap.ToolTipTemplate>
        /// </treeMap:SfTreeMap> 
        /// ]]>
        /// </code>
        /// </example>
        public DataTemplate ToolTipTemplate
        {
            get { return (DataTemplate)GetValue(ToolTipTemplateProperty); }
            set { SetValue(ToolTipTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether leaf items will explored on click or tap.
        /// </summary>
        public bool EnableDrillDown
        {
            get { return (bool)GetValue(EnableDrillDownProperty); }
            set { SetValue(EnableDrillDownProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush settings for TreeMap group items.
        /// </summary>
        public TreeMapPaletteBrushSettings GroupItemBrushSettings
        {
            get { return (TreeMapPaletteBrushSettings)GetValue(GroupItemBrushSettingsProperty); }
            set { SetValue(GroupItemBrushSettingsProperty, value); }
        }

        internal Brush GroupItemBrush
        {
            get { return (Brush)GetValue(GroupItemBrushProperty); }
            set { SetValue(GroupItemBrushProperty, value); }
        }

        internal Brush HoveredItemStroke
        {
            get { return (Brush)GetValue(HoveredItemStrokeProperty); }
            set { SetValue(HoveredItemStrokeProperty, value); }
        }

        internal Brush SelectedItemHoverStroke
        {
            get { return (Brush)GetValue(SelectedItemHoverStrokeProperty); }
            set { SetValue(SelectedItemHoverStrokeProperty, value); }
        }

        internal Brush KeyboardFocusedStroke
        {
            get { return (Brush)GetValue(KeyboardFocusedStrokeProperty); }
            set { SetValue(KeyboardFocusedStrokeProperty, value); }
        }

        #endregion

        #region Methods
        #region Public and IndexerItems
        /// <summary>
        /// Initializes a new instance of the <see cref="SfTreeMap" /> class.
        /// </summary>
        public SfTreeMap()
        {
            LicenseHelper.ValidateLicense(this);
            InitializeThemeResources();
            SetParentSettings();
            // These minimums also serve as the measure fallback for unbounded constraints in
            // MeasureContent.
            MinimumWidthRequest = 300;
            MinimumHeightRequest = 300;
        }

        /// <summary>
        /// Gets the generated TreeMap items.
        /// </summary>
        List<TreeMapItem>? ITreeMapInfo.Items => items;

        /// <summary>
        /// SelectedItems value ObservableCollection.
        /// </summary>
        ObservableCollection<TreeMapItemInfo> ITreeMapInfo.SelectedItems => SelectedItems;

        /// <summary>
        /// Gets the group levels of the TreeMap.
        /// </summary>
        ObservableCollection<TreeMapLevel>? ITreeMapHeaderInfo.GroupLevels => Levels;

        /// <summary>
        /// Gets the brush of the group items.
        /// </summary>
        Brush? ITreeMapInfo.GroupItemBrush => GroupItemBrush;

        /// <summary>
        /// Gets the stroke of the hovered item.
        /// </summary>
        Brush? ITreeMapInfo.HoveredItemStroke => HoveredItemStroke;

        /// <summary>
        /// Gets the stroke of the hovered selected item.
        /// </summary>
        Brush? ITreeMapInfo.SelectedItemHoverStroke => SelectedItemHoverStroke;

        /// <summary>
        /// Gets the stroke of the keyboard focused item.
        /// </summary>
        Brush? ITreeMapInfo.KeyboardFocusedStroke => KeyboardFocusedStroke;

        /// <summary>
        /// Gets a value whether the layout is RTL mode.
        /// </summary>
        bool ITreeMapInfo.IsRTL => TreeMapViewHelper.GetEffectiveFlowDirection(this) is FlowDirection.RightToLeft;

        /// <summary>
        /// Triggers the SelectionChange Event.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        void ITreeMapItemInfo.TriggerSelectionChangedEvent(TreeMapSelectionChangedEventArgs eventArgs)
        {
            if (SelectionChanged is not null)
                SelectionChanged(this, eventArgs);
        }

        /// <summary>
        /// When we do Single or Multiple SelectionMode,update the pickup item.
        /// </summary>
        void ITreeMapItemInfo.UpdateSelectedItem(TreeMapItem treeMapItem)
        {
            // Holds the current SelectionMode; despite the name, the mode is not changed in this
            // method.
            var oldSelection = SelectionMode;

            if (treeMapItem is null)
                return;

            // When drill-down is on, tapping a group navigates into it instead of selecting it.
            // Selection only applies to items that have no children, or when drill-down is off.
            if (EnableDrillDown && treeMapItem.ChildItems is not null && treeMapItem.ChildItems.Count > 0)
            {
                drillDownItem = treeMapItem;
                treeMapLayout?.UpdateDrillDownView(treeMapItem);
                headerLayout?.UpdateDrillDownHeader(treeMapItem, treeMapItem.GroupLevelIndex);
                UpdateTreeMapLayout();
                return;
            }

            var selectedItemInfo = TreeMapItemHelper.GetTreeMapItemInfo(treeMapItem);
            if (selectedItemInfo == null)
                return;

            // Single mode replaces the selection with the tapped item. The Clear followed by Add
            // raises a Reset and then an Add on SelectedItems, which the collection handler
            // forwards to the layout.
            if (oldSelection == SelectionMode.Single)
            {
                SelectedItems.Clear();
                SelectedItems.Add(selectedItemInfo);
            }
            else if (oldSelection == SelectionMode.Multiple)
            {
                // Matches an existing entry by data item and group level, or by the raw data
                // reference alone; because && binds tighter than ||, the second test on its own is
                // enough for a match. A match toggles that entry off.
                var existingIndex = SelectedItems.FirstOrDefault(info =>
                    Equals(info.Item, selectedItemInfo.Item) &&
                    info.GroupLevel.Equals(selectedItemInfo.GroupLevel) ||
                    info.Item == treeMapItem.Data);

                if (existingIndex == null)
                {
                    // New picks in Multiple mode go to the front, so the newest selection is at
                    // index 0.
                    SelectedItems.Insert(0, selectedItemInfo);
                }
                else
                {
                    SelectedItems.Remove(existingIndex);
                }
            }
            else
            {
                // Any other mode, including None, just clears the selection.
                SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Invalidate measure for TreeMap layout and selected treemap items again.
        /// </summary>
        void ITreeMapItemInfo.UpdateTreeMapLayout()
        {
            UpdateTreeMapLayout();
        }

        void ITreeMapItemInfo.UpdateLevelsPropertyChange(string propertyName)
        {
            UpdateLevelsPropertyChange(propertyName);
        }

        void ITreeMapItemInfo.ShowTooltip(Point point, TreeMapItem treeMapItem, bool canAnimate)
        {
            if (ShowToolTip)
            {
                treeMapLayout?.ShowTooltip(point, treeMapItem, canAnimate);
            }
        }

        void ITreeMapItemInfo.HideTooltip()
        {
            treeMapLayout?.HideTooltip();
        }

        /// <summary>
        /// Update the element parent to the TreeMap in the treemap Level.
        /// </summary>
        void ITreeMapItemInfo.UpdateParentElement(TreeMapLevel treeMapLevel)
        {
            treeMapLevel.Parent = this;
        }

        ResourceDictionary IParentThemeElement.GetThemeDictionary()
        {
            return new SfTreeMapStyles();
        }

        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Used to unhook all the events and clear all the properties.
        /// </summary>
        internal void Dispose()
        {
            // Teardown order matters: events are unhooked first so clearing the items and levels
            // below raises no handlers, and the engine goes last because the clear steps use it to
            // unwire data and level events.
            UnWireEvents();
            if (DataSource is INotifyCollectionChanged dataSourceCollection)
            {
                UnWireDataSourceCollectionChanged(dataSourceCollection);
            }
            ResetParentSettings();
            RemoveTreeMapLayoutHandler();
            RemoveLegendLayoutHandler();
            ClearTreeMapItems();
            ClearTreeMaplevels();
            if (treeMapEngine is not null)
            {
                treeMapEngine.Dispose();
                treeMapEngine = null;
            }
        }

        /// <summary>
        /// Invalidate the layot on DrillDownHeader clicked.
        /// </summary>
        /// <param name="treeMapItem">The treemap item tapped.</param>
        /// <param name="groupLevelIndex">The current level tapped.</param>
        internal void NavigateToParent(TreeMapItem treeMapItem, int groupLevelIndex)
        {
            treeMapLayout?.UpdateParentNode(treeMapItem, groupLevelIndex);
            // Going back to level 0 leaves drill-down; any deeper level keeps the tapped item's
            // parent as the current drill-down root.
            drillDownItem = groupLevelIndex == 0 ? null : treeMapItem.ParentItem;
        }

        /// <summary>
        /// Used to arrange the children and measure TreeMap.
        /// </summary>
        internal void UpdateTreeMapLayout()
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            // A margin of 2 gives totalMargin 4 and halfMargin 2, so the top-level area starts at
            // (2,2) and is 4 smaller in each dimension. A 300x300 layout size, for example,
            // becomes a 296x296 rect before the stroke inset.
            int margin = 2;
            double spacing = 0;
            double strokeWidth = 0;
            double headerSpacing = 0;
            int totalMargin = margin * 2;
            var halfMargin = totalMargin / 2;
            // With drill-down enabled or no levels defined, the top level is drawn from leaf
            // settings. With levels and no drill-down, the first level's spacing and stroke take
            // over, because the second check below runs after this one and overwrites the values.
            if (Levels.Count == 0 || EnableDrillDown)
            {
                spacing = LeafItemSettings.Spacing;
                strokeWidth = LeafItemSettings.StrokeWidth;
            }
            if (Levels.Count > 0 && !EnableDrillDown)
            {
                var level = Levels[0];
                spacing = level.Spacing;
                strokeWidth = level.StrokeWidth;
            }
            var size = GetTreeMapLayoutSize(viewSize.Width, viewSize.Height);
            var updatedLayoutBounds = new Rect(halfMargin, halfMargin, size.Width - totalMargin, size.Height - totalMargin);
            updatedLayoutBounds = (Rect)TreeMapItemHelper.GetDrawRect(updatedLayoutBounds, (float)strokeWidth);
            // While drilled into an item, only that item's children are laid out over the full
            // area; otherwise all top-level items are. drillDownItem is only assigned an item that
            // has children, so ChildItems is expected to be non-null here.
            if (EnableDrillDown && drillDownItem is not null)
            {
                treeMapEngine?.CalculateLayoutSize(drillDownItem.ChildItems!, updatedLayoutBounds, spacing, headerSpacing);
            }
            else
            {
                treeMapEngine?.CalculateLayoutSize(items, updatedLayoutBounds, spacing, headerSpacing);
            }
            // Nested groups are only laid out when levels exist and drill-down is off. In
            // drill-down mode a single level fills the view, so no recursive child pass is done.
            if (Levels.Count == 0 || EnableDrillDown)
            {
                treeMapLayout?.InvalidateLayout();
            }
            else
            {
                // Hands the recursion a copy, so its passes never touch the items field.
                var childItems = new List<TreeMapItem>(items);
                UpdateSizeForChildItems(childItems);
                treeMapLayout?.InvalidateLayout();
            }
        }

        #endregion

        #region Protected overridden Methods

        /// <inheritdoc/>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Infinite constraints, such as those from a scroll view, fall back to the 300 minimum
            // set in the constructor, so the control always reports a finite size.
            var width = double.IsFinite(widthConstraint) ? widthConstraint : MinimumWidthRequest;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : MinimumHeightRequest;

            // Children stays empty until data yields items, because InitializeTreeMap adds nothing
            // when there are none. So each measure retries building the views until DataSource has
            // content.
            if (Children.Count == 0)
            {
                InitializeTreeMapItems();
                InitializeTreeMap();
            }

            MeasureChildViews(width, height);
            UpdateTreeMapLayoutFlowDirection();
            return new Size(width, height);
        }

        /// <inheritdoc/>
        protected override Size ArrangeContent(Rect bounds)
        {
            ArrangeChildViews(bounds);
            return base.ArrangeContent(bounds);
        }

        /// <summary>
        /// Used to update the size allocation.
        /// </summary>
        /// <param name="width">The width size.</param>
        /// <param name="height">The height size.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            var size = new Size(width, height);
            // Keeps the last allocated size because UpdateTreeMapLayout, which also runs from
            // property and collection changes, needs it later. The layout is recalculated even
            // when the size has not changed.
            if (viewSize != size)
            {
                viewSize = size;
            }
            UpdateTreeMapLayout();
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// The BindingContext property is inherited by its child elements to ensure consistent data binding.
        /// </summary>
        /// <remarks>
        /// This behavior avoids the need to explicitly set the BindingContext for each individual element,
        /// reducing redundancy and ensuring uniform binding across the UI hierarchy.
        /// </remarks>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            LeafItemBrushSettings.BindingContext = BindingContext;
            LeafItemSettings.BindingContext = BindingContext;
            LeafItemSettings.TextStyle.BindingContext = BindingContext;
            LegendSettings.BindingContext = BindingContext;
            LegendSettings.TextStyle.BindingContext = BindingContext;
            ToolTipSettings.BindingContext = BindingContext;
            ToolTipSettings.TextStyle.BindingContext = BindingContext;
            foreach (var level in Levels)
            {
                level.BindingContext = BindingContext;
                level.TextStyle.BindingContext = BindingContext;
            }
        }

        #endregion

        #region Property Changed Methods

        /// <summary>
        /// Invoked whenever the <see cref="DataSourceProperty"/> is set.
        /// </summary>
        static void OnDataSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            if (treeMap is null)
                return;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                treeMap.UnWireDataSourceCollectionChanged(oldCollection);
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                treeMap.WireDataSourceCollectionChanged(newCollection);
            }
            // Before the control is loaded, a new source is only wired for change events; the
            // views are built later by MeasureContent.
            if (newValue is null || !treeMap.IsLoaded)
                return;
            // No layout yet means the earlier source produced no items, so the whole view tree is
            // built now. Otherwise only the items are regenerated and the existing views are
            // reused.
            if (treeMap.treeMapLayout is null)
            {
                treeMap.ClearTreeMapItems();
                treeMap.InitializeTreeMapItems();
                treeMap.InitializeTreeMap();
                treeMap.treeMapLayout?.UpdateLayout();
                treeMap.UpdateTreeMapLayout();
            }
            else
            {
                treeMap.UpdateTreeMapViewOnCollectionChange();
                treeMap.treeMapLayout?.UpdateSelectedItems();
            }
        }

        /// <summary>
        /// Invoked whenever the <see cref="LayoutTypeProperty"/> is set.
        /// </summary>
        static void OnLayoutTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            if (treeMap is null || !treeMap.IsLoaded)
                return;
            treeMap.UpdateTreeMapLayout();
        }

        /// <summary>
        /// Invoked whenever the <see cref="LevelsProperty"/> is set.
        /// </summary>
        static void OnLevelsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            // Parents are reassigned before the null check so levels always get their owner, even
            // on early exits.
            TreeMapViewHelper.SetParent(oldValue, newValue, treeMap);
            if (treeMap is null)
                return;
            if (oldValue is INotifyCollectionChanged oldLevels)
            {
                treeMap.UnWireLevelsCollectionChanged(oldLevels);
            }
            if (newValue is INotifyCollectionChanged newLevels)
            {
                treeMap.WireLevelsCollectionChanged(newLevels);
            }
            if (newValue is not null && treeMap.IsLoaded)
            {
                treeMap.InvalidateLayout();
                treeMap.UpdateTreeMapViewOnCollectionChange();
                treeMap.treeMapLayout?.UpdateSelectedItems();
            }
        }

        /// <summary>
        /// Invoked whenever the <see cref="LeafItemBrushSettingsProperty"/> is set.
        /// </summary>
        static void OnLeafItemBrushSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            // Event re-wiring is skipped before load, or while there is no layout; in that case
            // WireEvents later attaches handlers to whatever settings are current.
            if (treeMap is null || treeMap.treeMapLayout is null || !treeMap.IsLoaded)
                return;
            if (oldValue is TreeMapBrushSettings oldSettings)
            {
                oldSettings.BindingContext = null;
                oldSettings.PropertyChanged -= treeMap.OnLeafItemBrushSettingsPropertyChanged;
            }
            if (newValue is TreeMapBrushSettings newSettings)
            {
                SetInheritedBindingContext(newSettings, treeMap.BindingContext);
                newSettings.PropertyChanged += treeMap.OnLeafItemBrushSettingsPropertyChanged;
            }
            treeMap.treeMapLayout.UpdateTreeMapLeafItemsView();
            treeMap.legendLayout?.UpdateLegendItemsView();
        }

        /// <summary>
        /// Invoked whenever the <see cref="EnableDrillDownProperty"/> is set.
        /// </summary>
        static void OnEnableDrillDownChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            if (treeMap is null || treeMap.treeMapLayout is null || !treeMap.IsLoaded)
                return;
            treeMap.UpdateDrillDownHeaderLayout();
            // Toggling drill-down disposes the layout's current state and rebuilds it, since the
            // header and the root items both change.
            treeMap.treeMapLayout.Dispose();
            treeMap.treeMapLayout.UpdateLayout();
            treeMap.UpdateTreeMapLayout();
        }

        /// <summary>
        /// Invoked whenever the <see cref="LeafItemSettingsProperty"/> is set.
        /// </summary>
        static void OnLeafItemSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            TreeMapViewHelper.SetParent(oldValue, newValue, treeMap);
            if (treeMap is null || treeMap.treeMapLayout is null || !treeMap.IsLoaded)
                return;
            if (oldValue is TreeMapLeafItemSettings oldSettings)
            {
                oldSettings.BindingContext = null;
                oldSettings.PropertyChanged -= treeMap.OnLeafItemSettingsPropertyChanged;
            }
            if (newValue is TreeMapLeafItemSettings newSettings)
            {
                SetInheritedBindingContext(newSettings, treeMap.BindingContext);
                newSettings.PropertyChanged += treeMap.OnLeafItemSettingsPropertyChanged;
            }
            treeMap.InvalidateLayout();
            treeMap.UpdateTreeMapLayout();
        }

        /// <summary>
        /// Invoked whenever the <see cref="LegendSettingsProperty"/> is set.
        /// </summary>
        static void OnLegendSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            TreeMapViewHelper.SetParent(oldValue, newValue, treeMap);
            if (treeMap is null)
                return;
            if (oldValue is TreeMapLegendSettings oldSettings)
            {
                oldSettings.BindingContext = null;
                oldSettings.PropertyChanged -= treeMap.OnLegendSettingsPropertyChanged;
                if (oldSettings.TextStyle is not null)
                {
                    oldSettings.TextStyle.PropertyChanged -= treeMap.OnLegendTextStylePropertyChanged;
                }
            }
            if (newValue is TreeMapLegendSettings newSettings)
            {
                SetInheritedBindingContext(newSettings, treeMap.BindingContext);
                newSettings.PropertyChanged += treeMap.OnLegendSettingsPropertyChanged;
                if (newSettings.TextStyle is not null)
                {
                    newSettings.TextStyle.PropertyChanged += treeMap.OnLegendTextStylePropertyChanged;
                }
            }
            if (newValue is not null && treeMap.IsLoaded)
            {
                treeMap.UpdateTreeMapItemViews();
                treeMap.legendLayout?.UpdateLegendItemsView();
                treeMap.UpdateTreeMapLayout();
                treeMap.InvalidateLayout();
            }
        }

        /// <summary>
        /// Invoked whenever the <see cref="DrillDownHeaderSettingsProperty"/> is set.
        /// </summary>
        static void OnDrillDownHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            TreeMapViewHelper.SetParent(oldValue, newValue, treeMap);
            if (treeMap is null)
                return;
            if (oldValue is TreeMapDrillDownHeaderSettings oldSettings)
            {
                oldSettings.BindingContext = null;
                oldSettings.PropertyChanged -= treeMap.OnDrillDownHeaderSettingsPropertyChanged;
                if (oldSettings.TextStyle is not null)
                {
                    oldSettings.TextStyle.PropertyChanged -= treeMap.OnHeaderTextStylePropertyChanged;
                }
            }
            if (newValue is TreeMapDrillDownHeaderSettings newSettings)
            {
                SetInheritedBindingContext(newSettings, treeMap.BindingContext);
                newSettings.PropertyChanged += treeMap.OnDrillDownHeaderSettingsPropertyChanged;
                if (newSettings.TextStyle is not null)
                {
                    newSettings.TextStyle.PropertyChanged += treeMap.OnHeaderTextStylePropertyChanged;
                }
            }
            if (newValue is not null && treeMap.IsLoaded)
            {
                treeMap.InvalidateLayout();
            }
        }

        /// <summary>
        /// Invoked whenever the <see cref="ToolTipSettingsProperty"/> is set.
        /// </summary>
        static void OnToolTipSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            TreeMapViewHelper.SetParent(oldValue, newValue, treeMap);
            if (treeMap is null)
                return;
            if (oldValue is TreeMapToolTipSettings oldSettings)
            {
                oldSettings.BindingContext = null;
                oldSettings.PropertyChanged -= treeMap.OnToolTipSettingsPropertyChanged;
                if (oldSettings.TextStyle is not null)
                {
                    oldSettings.TextStyle.PropertyChanged -= treeMap.OnToolTipTextStylePropertyChanged;
                }
            }
            if (newValue is TreeMapToolTipSettings newSettings)
            {
                SetInheritedBindingContext(newSettings, treeMap.BindingContext);
                newSettings.PropertyChanged += treeMap.OnToolTipSettingsPropertyChanged;
                if (newSettings.TextStyle is not null)
                {
                    newSettings.TextStyle.PropertyChanged += treeMap.OnToolTipTextStylePropertyChanged;
                }
            }
            if (newValue is not null && treeMap.IsLoaded)
            {
                treeMap.treeMapLayout?.UpdateToolTipLayout();
            }
        }

        /// <summary>
        /// Invoked whenever the <see cref="SelectionModeProperty"/> is set.
        /// </summary>
        static void OnSelectionModeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            // Selection is only cleared when switching to None. Switching between Single and
            // Multiple keeps the current SelectedItems.
            if (treeMap is null || treeMap.SelectionMode != SelectionMode.None)
                return;
            treeMap.SelectedItems.Clear();
        }

        /// <summary>
        /// Invoked whenever the <see cref="ShowToolTipProperty"/> is set.
        /// </summary>
        static void OnShowToolTipChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            if (treeMap is null || treeMap.treeMapLayout is null || !treeMap.IsLoaded)
                return;
            treeMap.treeMapLayout.UpdateToolTipView();
            treeMap.treeMapLayout.InvalidateLayout();
        }

        /// <summary>
        /// Invoked whenever the <see cref="SelectedItemsProperty"/> is set.
        /// </summary>
        static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            if (treeMap is null || treeMap.treeMapLayout is null || !treeMap.IsLoaded)
                return;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                treeMap.UnWireSelectedItemsCollectionChanged(oldItems);
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                treeMap.WireSelectedItemsCollectionChanged(newItems);
            }
            treeMap.treeMapLayout?.UpdateSelectedItems();
        }

        /// <summary>
        /// Invoked whenever the <see cref="SelectedItemStrokeWidthProperty"/> is set.
        /// </summary>
        static void OnSelectedItemStrokeWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            if (treeMap is null || treeMap.treeMapLayout is null || !treeMap.IsLoaded)
                return;
            treeMap.treeMapLayout.UpdateSelectedTreeMapItemStyle();
        }

        /// <summary>
        /// Invoked whenever the <see cref="SelectedItemStrokeProperty"/> is set.
        /// </summary>
        static void OnSelectedItemStrokeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var treeMap = (SfTreeMap)bindable;
            if (treeMap is null || treeMap.treeMapLayout is null || !treeMap.IsLoaded)
                return;
            treeMap.treeMapLayout.UpdateSelectedTreeMapItemStyle();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the TreeMap.
        /// </summary>
        void InitializeTreeMap()
        {
            if (items is null || items.Count == 0)
            {
                return;
            }
            layout = new TreeMapVerticalStackLayout(this);
            Children.Add(layout);
            var hasLegend = LegendSettings.ShowLegend;
            var enableDrillDown = EnableDrillDown;
            if (!hasLegend)
            {
                if (enableDrillDown)
                {
                    InitializeDrillDownHeaderLayout();
                }
                InitializeTreeMapLayout();
            }
            else
            {
                // The order children are added to the vertical stack decides what shows on top.
                // With Auto or Top placement the legend comes first, then the header, then the
                // map; with any other placement the header and map come first and the legend last.
                if (LegendSettings.Placement == LegendPlacement.Auto || LegendSettings.Placement == LegendPlacement.Top)
                {
                    InitializeTreeMapLegendView();
                    if (enableDrillDown)
                    {
                        InitializeDrillDownHeaderLayout();
                    }
                    InitializeTreeMapLayout();
                }
                else
                {
                    if (enableDrillDown)
                    {
                        InitializeDrillDownHeaderLayout();
                    }
                    InitializeTreeMapLayout();
                    InitializeTreeMapLegendView();
                }
            }
            // Events are wired only once the views exist, so handlers never run against missing
            // layouts.
            PerformTreeMapItemSelection();
        }

        /// <summary>
        /// Generates TreeMap items.
        /// </summary>
        void InitializeTreeMapItems()
        {
            // DataSource must implement IList; the cast throws for any other non-null type. A null
            // or empty list leaves items unset, and the control then shows nothing.
            var itemSource = (IList)DataSource;
            if (itemSource is null || itemSource.Count == 0)
            {
                return;
            }
            if (treeMapEngine is null)
            {
                treeMapEngine = new TreeMapEngine(this);
            }
            items = treeMapEngine.GenerateTreeMapItems();
        }

        /// <summary>
        /// Initializes the TreeMap legend view.
        /// </summary>
        void InitializeTreeMapLegendView()
        {
            if (layout is null || LegendSettings is null)
                return;
            legendLayout = new LegendLayout(this);
            layout.Add(legendLayout);
        }

        /// <summary>
        /// Updates the associated <see cref="DrillDownHeaderLayout"/> for the <see cref="SfTreeMap"/>. 
        /// </summary>
        void UpdateDrillDownHeaderLayout()
        {
            if (EnableDrillDown)
            {
                InitializeDrillDownHeaderLayout();
            }
            else
            {
                RemoveDrilDownHeaderLayot();
                // Turning drill-down off returns to the root view.
                drillDownItem = null;
            }
        }
        /// <summary>
        /// Initializes the <see cref="DrillDownHeaderLayout"/> for the <see cref="SfTreeMap"/>. 
        /// </summary>
        void InitializeDrillDownHeaderLayout()
        {
            if (layout is null || DrillDownHeaderSettings is null)
                return;
            headerLayout = new DrillDownHeaderLayout(this);
            layout.Add(headerLayout);
        }

        /// <summary>
        /// Removes associated <see cref="DrillDownHeaderLayout"/> for the <see cref="SfTreeMap"/>.
        /// </summary>
        void RemoveDrilDownHeaderLayot()
        {
            if (layout is null || headerLayout is null)
                return;
            layout.Remove(headerLayout);
            if (headerLayout.Handler is not null && headerLayout.Handler.PlatformView is not null)
            {
                // Removing from the stack does not free the native header view; the handler is
                // disconnected only if one was ever attached.
                headerLayout.Handler.DisconnectHandler();
            }
        }

        /// <summary>
        /// Initializes the TreeMap layout.
        /// </summary>
        void InitializeTreeMapLayout()
        {
            if (layout is null)
                return;
            treeMapLayout = new TreeMapLayout(this);
            layout.Add(treeMapLayout);
        }

        /// <summary>
        /// Updates the legend and header view of TreeMap.
        /// </summary>
        void UpdateTreeMapItemViews()
        {
            if (items is null || items.Count == 0)
            {
                return;
            }
            var hasLegend = LegendSettings.ShowLegend;
            // Only one branch runs: a legend that needs adding takes priority over the header, so
            // enabling both at once adds just the legend on this call.
            if (hasLegend && legendLayout is null)
            {
                InitializeTreeMapLegendView();
            }
            else if (!hasLegend && legendLayout is not null)
            {
                RemoveLegendLayoutHandler();
            }
            else if (EnableDrillDown)
            {
                InitializeDrillDownHeaderLayout();
            }
        }

        /// <summary>
        /// Updates TreeMapLayout FlowDirection for the TreeMap.
        /// </summary>
        void UpdateTreeMapLayoutFlowDirection()
        {
            if (treeMapLayout is null)
                return;
            // Only redoes layout when the effective flow direction differs from the one the layout
            // was built with.
            if (treeMapLayout.IsRTL != ((ITreeMapInfo)this).IsRTL)
            {
                treeMapLayout.InvalidateLayout();
                treeMapLayout.UpdateRTL();
            }
        }

        void PerformTreeMapItemSelection()
        {
            treeMapLayout?.UpdateSelectedItems();
            WireEvents();
        }

        void MeasureChildViews(double totalWidth, double totalHeight)
        {
            if (layout is null)
                return;
            foreach (View item in Children)
            {
                item.Measure(totalWidth, totalHeight);
            }
        }

        void ArrangeChildViews(Rect bounds)
        {
            if (layout is null)
                return;
            foreach (var view in Children)
            {
                view.Arrange(bounds);
            }
        }

        /// <summary>
        /// TreeMap Layout update.
        /// </summary>
        void UpdateSizeForChildItems(List<TreeMapItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            var itemSource = new List<TreeMapItem>();
            var treeMapLevels = Levels;
            int groupLevelsCount = treeMapLevels.Count;
            foreach (var item in items)
            {
                if (item.ChildItems == null || item.ChildItems.Count == 0)
                {
                    continue;
                }
                double spacing = 0;
                double headerSpacing = 0;
                double strokeWidth = 0;
                float margin = 4;
                float totalMargin = 2 * margin;
                // The child level index decides where layout settings come from: a value of 0 or
                // more reads that level's spacing and stroke and the previous level's header
                // height, and -1 marks leaf children, which read LeafItemSettings plus the last
                // level's header height. A level index of 0 here would read treeMapLevels[-1] and
                // throw, so this code relies on child items of a group never being at level 0.
                var levelIndex = item.ChildItems[0].GroupLevelIndex;
                if (levelIndex >= 0)
                {
                    var level = treeMapLevels[levelIndex];
                    spacing = level.Spacing;
                    strokeWidth = level.StrokeWidth;
                    headerSpacing = treeMapLevels[levelIndex - 1].HeaderHeight;
                }
                if (levelIndex == -1)
                {
                    var level = treeMapLevels[groupLevelsCount - 1];
                    spacing = LeafItemSettings.Spacing;
                    headerSpacing = level.HeaderHeight;
                    strokeWidth = LeafItemSettings.StrokeWidth;
                }
                // Insets each group by 4 on every side before laying out its children. For
                // example, a 100x60 group at (10,20) gives a child area of 92x52 at (14,24), and
                // the stroke inset is then applied by GetDrawRect.
                var rect = new Rect((item.ViewPortBounds.Left + margin), (item.ViewPortBounds.Top + margin), (item.ViewPortBounds.Width - totalMargin), (item.ViewPortBounds.Height - totalMargin));
                rect = (Rect)TreeMapItemHelper.GetDrawRect(rect, (float)strokeWidth);
                treeMapEngine?.CalculateLayoutSize(item.ChildItems, rect, spacing, headerSpacing);
                itemSource.AddRange(item.ChildItems);
            }
            // Recurses one level deeper on the flattened children just laid out, and stops once a
            // pass finds no item with children. Each pass lays out one depth of the hierarchy
            // inside the bounds its parents got in the pass before.
            UpdateSizeForChildItems(itemSource);
        }

        Size GetTreeMapLayoutSize(double layoutWidth, double layoutHeight)
        {
            var legendSettings = LegendSettings;
            var headerSettings = DrillDownHeaderSettings;
            var legendDefaultSize = TreeMapViewHelper.GetDefaultLegendSize(legendSettings, layoutWidth, layoutHeight);
            var headerHeight = headerSettings.Height;
            var isLegendSupported = legendSettings.ShowLegend;
            var isPositionSupported = TreeMapViewHelper.IsVerticalLegendPostion(legendSettings.Placement);
            var hasDrillDown = EnableDrillDown;
            // A horizontally placed legend takes its default width from the tree map area, a
            // vertically placed one takes its default height, and an enabled drill-down header
            // also takes its height. For example, on 400x300 with a 100-wide side legend and a
            // 40-high header, the area is 300x260.
            double updatedWidth = isLegendSupported && !isPositionSupported ? (layoutWidth - legendDefaultSize.Width) : layoutWidth;

            double updatedHeight = (isLegendSupported && isPositionSupported) ? (layoutHeight - legendDefaultSize.Height) : layoutHeight;
            if (hasDrillDown)
            {
                updatedHeight -= headerHeight;
            }

            return new Size(updatedWidth, updatedHeight);
        }

        void UpdateTreeMapViewOnCollectionChange()
        {
            ClearTreeMapItems();
            treeMapLayout?.ClearTreeMapItemViews();
            InitializeTreeMapItems();
            treeMapLayout?.UpdateLayout();
            UpdateTreeMapLayout();
        }

        void UpdateLevelsPropertyChange(string propertyName)
        {
            if (propertyName is null)
                return;
            // Appearance-only level changes just redraw, while spacing and header height need a
            // full layout recalculation.
            if (propertyName == "Stroke" || propertyName == "StrokeWidth" || propertyName == "TextStyle")
            {
                treeMapLayout?.InvalidateTreeMapItemsDraw();
            }
            else if (propertyName == "Spacing" || propertyName == "HeaderHeight")
            {
                UpdateTreeMapLayout();
            }
            else if (propertyName == "Background")
            {
                treeMapLayout?.UpdateTreeMapHeaderItemsView();
            }
        }

        /// <summary>
        /// Initializes the theme resources for the <see cref="SfTreeMap"/>.
        /// </summary>
        /// <remarks>
        /// This method retrieves the theme resources associated with the current instance of the <see cref="SfTreeMap"/> and initializes them for use within the control.
        /// </remarks>
        void InitializeThemeResources()
        {
            this.InitializeThemeResources("SfTreeMapTheme");
            // These internal brushes follow theme resources dynamically, so a theme switch
            // restyles items without code here.
            SetDynamicResource(GroupItemBrushProperty, "SfTreeMapGroupItemNormalBackground");
            SetDynamicResource(HoveredItemStrokeProperty, "SfTreeMapItemHoverStroke");
            SetDynamicResource(SelectedItemHoverStrokeProperty, "SfTreeMapSelectedItemHoverStroke");
            SetDynamicResource(KeyboardFocusedStrokeProperty, "SfTreeMapItemKeyboardFocusedStroke");
        }

        /// <summary>
        /// Sets parent to the treemap child elements.
        /// </summary>
        void SetParentSettings()
        {
            ToolTipSettings.Parent = this;
            LegendSettings.Parent = this;
            DrillDownHeaderSettings.Parent = this;
        }

        /// <summary>
        /// Hooks the appropriate event.
        /// </summary>
        void WireEvents()
        {
            if (Levels is not null)
            {
                Levels.CollectionChanged += OnlevelsCollectionChanged;
            }

            if (SelectedItems is not null)
            {
                SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            }
            if (LeafItemSettings is not null)
            {
                LeafItemSettings.PropertyChanged += OnLeafItemSettingsPropertyChanged;

            }
            if (LeafItemBrushSettings is not null)
            {
                LeafItemBrushSettings.PropertyChanged += OnLeafItemBrushSettingsPropertyChanged;

            }
            if (DrillDownHeaderSettings is not null)
            {
                DrillDownHeaderSettings.PropertyChanged += OnDrillDownHeaderSettingsPropertyChanged;
            }
        }

        /// <summary>
        /// Resets the ToolTip's and Legend's parent value.
        /// </summary>
        void ResetParentSettings()
        {
            ToolTipSettings.Parent = null;
            LegendSettings.Parent = null;
        }

        /// <summary>
        /// Update the TreeMap header view's text style.
        /// </summary>
        void UpdateTreeMapTextStyle()
        {
            if (headerLayout == null)
            {
                return;
            }
            foreach (var child in headerLayout.Children)
            {
                if (child is HorizontalStackLayout horizontalStackLayout)
                {
                    foreach (var view in horizontalStackLayout)
                    {
                        if (view is CustomLabel customLabel)
                        {
                            customLabel.TextColor = DrillDownHeaderSettings.TextStyle.TextColor;
                            customLabel.FontSize = DrillDownHeaderSettings.TextStyle.FontSize;
                            customLabel.FontFamily = DrillDownHeaderSettings.TextStyle.FontFamily;
                        }
                        else if (view is Path path)
                        {
                            path.Stroke = DrillDownHeaderSettings.TextStyle.TextColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the appropriate event when needed.
        /// </summary>
        void UnWireEvents()
        {
            if (Levels is not null)
            {
                Levels.CollectionChanged -= OnlevelsCollectionChanged;
            }

            if (SelectedItems is not null)
            {
                SelectedItems.CollectionChanged -= OnSelectedItemsCollectionChanged;
            }
            if (LeafItemSettings is not null)
            {
                LeafItemSettings.PropertyChanged -= OnLeafItemSettingsPropertyChanged;

            }
            if (LeafItemBrushSettings is not null)
            {
                LeafItemBrushSettings.PropertyChanged -= OnLeafItemBrushSettingsPropertyChanged;

            }
            if (DrillDownHeaderSettings is not null)
            {
                DrillDownHeaderSettings.PropertyChanged -= OnDrillDownHeaderSettingsPropertyChanged;
            }
        }

        /// <summary>
        /// Unhooks the SelectedItemCollection event.
        /// </summary>
        /// <param name="treeMapItemInfo"></param>
        void UnWireSelectedItemsCollectionChanged(INotifyCollectionChanged treeMapItemInfo)
        {
            treeMapItemInfo.CollectionChanged -= OnSelectedItemsCollectionChanged;
        }

        /// <summary>
        /// Hooks the SelectedItemCollection event.
        /// </summary>
        /// <param name="treeMapItemInfo"></param>
        void WireSelectedItemsCollectionChanged(INotifyCollectionChanged treeMapItemInfo)
        {
            treeMapItemInfo.CollectionChanged += OnSelectedItemsCollectionChanged;
        }

        /// <summary>
        /// Unhooks the DataSourceCollection event.
        /// </summary>
        /// <param name="dataSource"></param>
        void UnWireDataSourceCollectionChanged(INotifyCollectionChanged dataSource)
        {
            dataSource.CollectionChanged -= OnDataSourceCollectionChanged;
        }

        /// <summary>
        /// Hooks the DataSourceCollection event.
        /// </summary>
        /// <param name="dataSource"></param>
        void WireDataSourceCollectionChanged(INotifyCollectionChanged dataSource)
        {
            dataSource.CollectionChanged += OnDataSourceCollectionChanged;
        }



        /// <summary>
        /// Unhooks the LevelsCollection event.
        /// </summary>
        /// <param name="levels"></param>
        void UnWireLevelsCollectionChanged(INotifyCollectionChanged levels)
        {
            levels.CollectionChanged -= OnlevelsCollectionChanged;
        }

        /// <summary>
        /// Hooks the LevelsCollection event.
        /// </summary>
        /// <param name="levels"></param>
        void WireLevelsCollectionChanged(INotifyCollectionChanged levels)
        {
            levels.CollectionChanged += OnlevelsCollectionChanged;
        }

        void InvalidateLayout()
        {
            layout?.InvalidateLayout();
            InvalidateMeasure();
        }

        void OnSelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Moves do not change which items are selected, so they are ignored. Only the first
            // old or new item is forwarded, so a change that carries several items updates only
            // one.
            if (e.Action == NotifyCollectionChangedAction.Move)
                return;
            var oldItem = e.OldItems?[0] as TreeMapItemInfo;
            var newItem = e.NewItems?[0] as TreeMapItemInfo;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                treeMapLayout?.UpdateItemSelection("Add", null, newItem);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                treeMapLayout?.UpdateItemSelection("Remove", oldItem, null);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                treeMapLayout?.UpdateItemSelection("Replace", oldItem, newItem);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                treeMapLayout?.UpdateItemSelection("Reset", null, null);
            }
        }

        void OnDataSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {

            // Reordering the source does not change the values, so Move skips the costly rebuild.
            if (e.Action == NotifyCollectionChangedAction.Move)
                return;
            UpdateTreeMapViewOnCollectionChange();
            treeMapLayout?.UpdateSelectedItems();
        }

        void OnlevelsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
                return;
            UpdateTreeMapViewOnCollectionChange();
            treeMapLayout?.UpdateSelectedItems();
        }

        void OnLeafItemSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is null)
                return;
            // Only Spacing changes geometry; every other leaf setting needs just a redraw.
            if (e.PropertyName == "Spacing")
            {
                InvalidateLayout();
                UpdateTreeMapLayout();
            }
            else
                treeMapLayout?.InvalidateTreeMapItemsDraw();
        }

        void OnLeafItemBrushSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            treeMapLayout?.UpdateTreeMapLeafItemsView();
            legendLayout?.UpdateLegendItemsView();
        }

        void OnLegendSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is null)
                return;
            if (e.PropertyName == "TextStyle")
            {
                // A replaced TextStyle instance needs its own handler, because the old
                // subscription was on the previous instance.
                LegendSettings.TextStyle.PropertyChanged += OnLegendTextStylePropertyChanged;
                legendLayout?.UpdateLegendItemsView();
            }
            if (e.PropertyName == "IconType" || e.PropertyName == "IconSize")
            {
                legendLayout?.UpdateLegendItemsView();
            }
            else if (e.PropertyName == "ItemTemplate" && legendLayout is not null)
            {
                legendLayout.ItemTemplate = LegendSettings.ItemTemplate;
            }
            else if (e.PropertyName == "ItemsLayout" && legendLayout is not null)
            {
                legendLayout.ItemsLayout = LegendSettings.ItemsLayout;
            }
            else if (e.PropertyName == "Placement" && legendLayout is not null)
            {

                // The core legend uses its own placement enum, so the value is converted, and the
                // map area is resized to fit the moved legend.
                legendLayout.Placement = TreeMapViewHelper.GetCoreLegendPlacement(LegendSettings.Placement);
                UpdateTreeMapLayout();
                legendLayout?.InvalidateLayout();
                InvalidateLayout();
            }
            else if (e.PropertyName is "ShowLegend")
            {
                UpdateTreeMapItemViews();
                legendLayout?.InvalidateLayout();
                UpdateTreeMapLayout();
                InvalidateLayout();
            }
        }

        void OnDrillDownHeaderSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is null)
            {
                return;
            }
            if (e.PropertyName == "TextStyle")
            {
                DrillDownHeaderSettings.TextStyle.PropertyChanged += OnHeaderTextStylePropertyChanged;
            }
            if (e.PropertyName == "Background")
            {
                if (headerLayout == null)
                {
                    return;
                }
                foreach (var child in headerLayout.Children)
                {
                    if (child is HorizontalStackLayout horizontalStackLayout)
                    {
                        horizontalStackLayout.BackgroundColor = DrillDownHeaderSettings.Background;
                    }
                }
            }
            if (e.PropertyName == "Height")
            {
                if (headerLayout == null)
                {
                    return;
                }
                InvalidateLayout();
                UpdateTreeMapLayout();
            }
        }

        void OnToolTipSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is null)
            {
                return;
            }

            if (e.PropertyName == "TextStyle")
            {
                ToolTipSettings.TextStyle.PropertyChanged += OnToolTipSettingsPropertyChanged;
            }
            treeMapLayout?.UpdateToolTipLayout();
        }

        void OnLegendTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            legendLayout?.InvalidateDrawable();
        }

        void OnHeaderTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            UpdateTreeMapTextStyle();
        }

        void OnToolTipTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            treeMapLayout?.UpdateToolTipLayout();
        }

        /// <summary>
        /// Clears the collection of TreeMapItem associated with TreeMap.
        /// </summary>
        void ClearTreeMapItems()
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                if (item.Data is INotifyPropertyChanged propertyChanged)
                {
                    treeMapEngine?.UnWireDataSourceEvents(propertyChanged);
                }
            }
            // Item data objects are unhooked from change events before the list is dropped, so old
            // data no longer calls back into the engine.
            items.Clear();
            items = null;
        }

        /// <summary>
        /// Clears the collection of levels in TreeMap.
        /// </summary>
        void ClearTreeMaplevels()
        {
            if (Levels is null)
            {
                return;
            }
            foreach (var level in Levels)
            {
                level.Parent = null;
                treeMapEngine?.UnWireLevelEvents(level);
            }
            Levels.Clear();
        }

        /// <summary>
        /// Removes the handler for layout associated with TreeMap layout.
        /// </summary>
        void RemoveTreeMapLayoutHandler()
        {
            if (layout is null || treeMapLayout is null)
                return;

            layout.Remove(treeMapLayout);
            // Removing the view from the stack does not release its native view, so the handler is
            // disconnected explicitly, and only if one was created.
            if (treeMapLayout.Handler is not null && treeMapLayout.Handler.PlatformView is not null)
            {
                treeMapLayout.Handler.DisconnectHandler();
            }
            treeMapLayout.Dispose();
            treeMapLayout = null;
        }

        /// <summary>
        /// Removes the handler for LegendLayout associated with TreeMap.
        /// </summary>
        void RemoveLegendLayoutHandler()
        {
            if (layout is null || legendLayout is null)
                return;
            layout.Remove(legendLayout);
            if (legendLayout.Handler is not null && legendLayout.Handler.PlatformView is not null)
            {
                legendLayout.Handler.DisconnectHandler();
            }
            legendLayout.Dispose();
            legendLayout = null;
        }

        #endregion
        #endregion
    }
}
