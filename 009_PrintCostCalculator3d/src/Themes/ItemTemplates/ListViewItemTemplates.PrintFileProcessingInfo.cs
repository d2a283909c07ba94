/*
 * Builds, in code, the list item template that shows a file's processing state. It draws a status
 * icon and the file name above a progress bar. Each part binds to a PrintFileProcessingInfo item:
 * IsDone picks the icon, FileName fills the label and Progress drives the bar. Styles are looked
 * up by key through FindStyle, first in this resource dictionary and then in the application's
 * resources.
 */
using System;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        /// <summary>
        /// Each read of this property returns a new DataTemplate, and the template calls the loader
        /// once for every item it builds.
        /// </summary>
        public DataTemplate PrintFileProcessingInfoTemplate => new(LoadPrintFileProcessingInfoTemplate);

        /// <summary>
        /// The grids nest in this order: the root grid holds the content grid, which holds the item
        /// grid, which holds the info grid. The item grid has a 36-unit icon column and a star
        /// column for the info grid.
        /// </summary>
        object LoadPrintFileProcessingInfoTemplate()
        {
            Grid rootGrid = new()
            {
                Padding = new Thickness(16, 12),
                ColumnSpacing = 16,
                RowSpacing = 2,
                StyleId = "Grid",
            };
            Grid contentGrid = new()
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 4, 0, 0),
                StyleId = "grid",
            };
            // The names "Grid" and "grid" are registered in a scope attached to each item's root,
            // so they resolve inside that item.
            NameScope nameScope = new();
            NameScope.SetNameScope(rootGrid, nameScope);
            ((INameScope)nameScope).RegisterName("Grid", rootGrid);
            ((INameScope)nameScope).RegisterName("grid", contentGrid);

            // Desktop and tablet items get an 80-unit row, and every other idiom gets 60.
            bool isLargeIdiom = DeviceInfo.Idiom == DeviceIdiom.Desktop || DeviceInfo.Idiom == DeviceIdiom.Tablet;
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(isLargeIdiom ? 80 : 60) });

            Grid itemGrid = new()
            {
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(36)),
                    new ColumnDefinition(GridLength.Star),
                },
            };

            Style iconStyle = new(typeof(Label))
            {
                BasedOn = FindStyle("Style.Core.Label.IconPrimary.MaterialDesign"),
            };
            // Trigger setters take precedence over style setters, so the clock icon set below is
            // the default and is replaced by the check icon while IsDone is true.
            DataTrigger doneTrigger = new(typeof(Label))
            {
                Binding = new Binding(nameof(PrintFileProcessingInfo.IsDone)),
                Value = true,
            };
            doneTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = MaterialIcons.ProgressCheck });
            iconStyle.Triggers.Add(doneTrigger);
            iconStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = MaterialIcons.ProgressClock });

            Label iconLabel = new()
            {
                Margin = new Thickness(3.5, 1.5, 0, 0),
                VerticalTextAlignment = TextAlignment.Center,
                Style = iconStyle,
            };
            itemGrid.Children.Add(iconLabel);

            // Row 0 holds the file name and row 1 holds the progress bar. The third, star-sized
            // row has nothing in it here.
            Grid infoGrid = new()
            {
                RowSpacing = 1,
                Padding = new Thickness(2, 5, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                },
            };
            Grid.SetColumn(infoGrid, 1);

            // A long file name scrolls sideways inside this view instead of wrapping, and both
            // scroll bars stay hidden.
            ScrollView fileNameScrollView = new()
            {
                Orientation = ScrollOrientation.Horizontal,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            };
            Label fileNameLabel = new()
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Style = FindStyle("Style.Core.Label.Default"),
            };
            fileNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(PrintFileProcessingInfo.FileName)));
            fileNameScrollView.Content = fileNameLabel;
            infoGrid.Children.Add(fileNameScrollView);

            ProgressBar progressBar = new()
            {
                Margin = new Thickness(0, 4),
            };
            // ProgressBar draws Progress on a scale from 0 to 1.
            progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding(nameof(PrintFileProcessingInfo.Progress)));
            Grid.SetRow(progressBar, 1);
            infoGrid.Children.Add(progressBar);

            itemGrid.Children.Add(infoGrid);
            contentGrid.Children.Add(itemGrid);
            rootGrid.Children.Add(contentGrid);
            return rootGrid;
        }

        /// <summary>
        /// Keys in this dictionary win over application resources with the same key. Null comes
        /// back when neither has a Style under the key.
        /// </summary>
        Style? FindStyle(string key)
        {
            if (TryGetValue(key, out object value) && value is Style style)
                return style;
            if (Application.Current?.Resources.TryGetValue(key, out value) == true && value is Style appStyle)
                return appStyle;
            return null;
        }
    }
}
