/*
 * Picks the view template for the date headers that group chat messages by day. The host chat's
 * own TimeBreakTemplate wins when set, and a template selector placed there is asked for its
 * choice. Otherwise the code builds a row with a rounded date badge between two thin lines.
 * Colors, stroke and font come from bindings to the chat's ChatStyle, so style changes reach
 * headers already built.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Globalization;

namespace Syncfusion.Maui.Chat
{
    internal class TimeBreakTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Held for the life of the selector; every template decision reads TimeBreakTemplate and
        /// ChatStyle from this instance.
        /// </summary>
        private SfChat chat;

        public TimeBreakTemplateSelector(SfChat chat)
        {
            this.chat = chat;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (chat.TimeBreakTemplate != null)
            {
                // A selector assigned as TimeBreakTemplate is not used as a template itself; it
                // chooses per item, with the same item and container passed on.
                if (chat.TimeBreakTemplate is DataTemplateSelector selector)
                {
                    return selector.SelectTemplate(item, container);
                }
                else
                {
                    return chat.TimeBreakTemplate;
                }
            }
            else
            {
                // The item must be a GroupResult whose key prints as day/month/year. Any other
                // item leaves result null, and a key in another form makes ParseExact throw.
                var result = item as GroupResult;
                var dateText = result.Key.ToString();
                // Invariant culture with d/M accepts one- or two-digit day and month, so a key
                // with day 5 and month 3 parses to the fifth day of the third month.
                var timeBreak = DateTime.ParseExact(dateText, "d/M/yyyy", CultureInfo.InvariantCulture);
                // Current culture formatting turns that parsed value into a two-digit day "05",
                // the full month name and a four-digit year.
                var text = string.Format("{0:dd MMMM yyyy}", timeBreak);
                var grid = new SfGrid() { Padding = new Thickness(0, 8, 0, 8) };
                grid.SetBinding(Grid.BackgroundProperty, BindingHelper.CreateBinding(nameof(chat.Background), (SfChat c) => c.Background, mode: BindingMode.Default, source: chat));
                // The middle Auto column sizes to the badge, and the two Star columns split the
                // rest evenly, which keeps the badge centered.
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                // Each line has a 1-unit height and an outer margin that keeps it off the edge: 60
                // on Android and iOS, 132 on other platforms.
                var lineLeft = new SfStackLayout()
                {
                    HeightRequest = 1,
                    // Using Device Info to identified relevant platform.
                    Margin = (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS) ?
                         new Thickness(60, 0, 0, 0) : new Thickness(132, 0, 0, 0),
                };
                // The line's fill is bound to the stroke color, so both lines and the badge border
                // share one color.
                lineLeft.SetBinding(Grid.BackgroundProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewStroke), (ChatStyle style) => style.TimeBreakViewStroke, mode: BindingMode.Default, source: chat.ChatStyle));
                var lineRight = new SfStackLayout()
                {
                    HeightRequest = 1,
                    // Using Device Info to identified relevant platform.
                    Margin = (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS) ?
                       new Thickness(0, 0, 60, 0) : new Thickness(0, 0, 132, 0),
                };
                lineRight.SetBinding(Grid.BackgroundProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewStroke), (ChatStyle style) => style.TimeBreakViewStroke, mode: BindingMode.Default, source: chat.ChatStyle));
                // A corner radius of 25 is more than half the 24 height, which gives the badge
                // fully rounded ends.
                var borcontent = new SfBorder()
                {
                    StrokeShape = new RoundRectangle()
                    {
                        CornerRadius = new CornerRadius(25),
                    },
                    StrokeThickness = 1,
                    HeightRequest = 24,
                };
                var label = new SfLabel();
                label.VerticalOptions = LayoutOptions.Center;
                label.HorizontalOptions = LayoutOptions.Center;
                label.Padding = new Thickness(12, 0, 12, 0);
                label.CharacterSpacing = 0.5;
                label.LineHeight = 1.2;
                borcontent.Margin = new Thickness(8, 0, 8, 0);
                borcontent.Content = label;
                Grid.SetColumn(lineLeft, 0);
                Grid.SetColumn(borcontent, 1);
                Grid.SetColumn(lineRight, 2);
                grid.Children.Add(lineLeft);
                grid.Children.Add(borcontent);
                grid.Children.Add(lineRight);
                // These bindings use ChatStyle as their source, so replacing the whole ChatStyle
                // object later does not rebind them.
                borcontent.SetBinding(SfBorder.BackgroundProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewBackground), (ChatStyle style) => style.TimeBreakViewBackground, mode: BindingMode.Default, source: chat.ChatStyle));
                borcontent.SetBinding(SfBorder.StrokeProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewStroke), (ChatStyle style) => style.TimeBreakViewStroke, mode: BindingMode.Default, source: chat.ChatStyle));
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewTextColor), (ChatStyle style) => style.TimeBreakViewTextColor, mode: BindingMode.Default, source: chat.ChatStyle));
                label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewFontAttributes), (ChatStyle style) => style.TimeBreakViewFontAttributes, mode: BindingMode.Default, source: chat.ChatStyle));
                label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewFontSize), (ChatStyle style) => style.TimeBreakViewFontSize, mode: BindingMode.Default, source: chat.ChatStyle));
                label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(chat.ChatStyle.TimeBreakViewFontFamily), (ChatStyle style) => style.TimeBreakViewFontFamily, mode: BindingMode.Default, source: chat.ChatStyle));
                label.BackgroundColor = Colors.Transparent;
                // The comparison uses the device's local date, so the header for the current day
                // shows the localized "Today" text instead of the date.
                if(timeBreak.Date == DateTime.Now.Date)
                {
                    label.Text = SfChatResources.GetLocalizedString("Today");
                }
                else
                {
                    label.Text = text;
                }
                // The factory returns the grid built above instead of building a new one each time
                // it is called.
                return new DataTemplate(() =>
                {
                    return grid;
                });
            }
        }
    }
}
