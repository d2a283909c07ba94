/*
 * Builds in code the row view for a customer list: a SwipeView that deletes on one swipe side and
 * edits on the other, wrapping a two-column grid that also carries a context menu with the same
 * two commands. The swipe items and the menu items bind their Command through
 * CreateCollectionViewBinding with paths under BindingContext, and they pass the row's own item as
 * the parameter. The grid shows FullName, a company-or-person tag, and a formatted name and
 * address. Static values come from LookupStaticResource, which checks this dictionary before the
 * application's resources.
 */
using TelmeNia.Shared.FontIcons;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : ResourceDictionary
    {

        /// <summary>
        /// Each call creates a fresh tree of controls, so no control instance is shared between
        /// rows. Only the looked-up resource values are reused.
        /// </summary>
        View LoadCustomerItemTemplate()
        {
            SwipeView swipeView = new();

            // Swipe actions
            FontImageSource deleteSwipeIcon = CreateCustomerItemIcon(MaterialIcons.DeleteOutline);
            deleteSwipeIcon.Color = (Color)LookupStaticResource("White");
            SwipeItem deleteSwipeItem = new()
            {
                Text = Strings.Delete,
                BackgroundColor = (Color)LookupStaticResource("Red"),
                IconImageSource = deleteSwipeIcon,
            };
            deleteSwipeItem.SetBinding(MenuItem.CommandProperty, CreateCollectionViewBinding("BindingContext.DeleteItemCommand"));
            // Binding(".") hands the command the item bound to this row, not the page-level
            // context used for the command itself.
            deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            // LeftItems show on a left-to-right swipe, so delete and edit sit on opposite sides.
            swipeView.LeftItems.Add(deleteSwipeItem);

            FontImageSource editSwipeIcon = CreateCustomerItemIcon(MaterialIcons.PencilOutline);
            editSwipeIcon.Color = (Color)LookupStaticResource("White");
            SwipeItem editSwipeItem = new()
            {
                Text = Strings.Edit,
                BackgroundColor = (Color)LookupStaticResource("Green"),
                IconImageSource = editSwipeIcon,
            };
            editSwipeItem.SetBinding(MenuItem.CommandProperty, CreateCollectionViewBinding("BindingContext.EditItemCommand"));
            editSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            swipeView.RightItems.Add(editSwipeItem);

            // The Auto column is sized to the name and the tag in rows 0 and 1. The Star column
            // takes the remaining width for the address, which spans both equal star rows.
            Grid grid = new()
            {
                StyleId = "Grid",
                Padding = new Thickness(16, 12),
                ColumnSpacing = 16,
                RowSpacing = 2,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star),
                },
            };

            // Context menu
            MenuFlyout contextFlyout = new();

            FontImageSource editMenuIcon = CreateCustomerItemIcon(MaterialIcons.PencilOutline);
            // The menu icons take PrimaryColor as a dynamic resource, so they follow theme changes
            // at runtime. The swipe icons read White only once.
            editMenuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            MenuFlyoutItem editMenuItem = new()
            {
                Text = Strings.Edit,
                IconImageSource = editMenuIcon,
            };
            editMenuItem.SetBinding(MenuItem.CommandProperty, CreateCollectionViewBinding("BindingContext.EditItemCommand"));
            editMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            contextFlyout.Add(editMenuItem);

            FontImageSource deleteMenuIcon = CreateCustomerItemIcon(MaterialIcons.DeleteOutline);
            deleteMenuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            MenuFlyoutItem deleteMenuItem = new()
            {
                Text = Strings.Delete,
                IconImageSource = deleteMenuIcon,
            };
            deleteMenuItem.SetBinding(MenuItem.CommandProperty, CreateCollectionViewBinding("BindingContext.DeleteItemCommand"));
            deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            contextFlyout.Add(deleteMenuItem);

            // The flyout is attached to the grid, which is the swipe view's content, not to the
            // swipe view itself.
            FlyoutBase.SetContextFlyout(grid, contextFlyout);

            // Full name
            Label fullNameLabel = new()
            {
                Style = (Style)LookupStaticResource("Style.Core.Label.Medium"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            fullNameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
            grid.Children.Add(fullNameLabel);

            // Company / person tag
            Border tagBorder = new()
            {
                Margin = new Thickness(4),
                Style = (Style)LookupStaticResource("Style.Core.Border.Expander"),
            };
            Grid.SetRow(tagBorder, 1);

            // The trigger overrides the style's default text only while IsCompany equals true. A
            // false or null value falls back to TagPerson.
            DataTrigger companyTrigger = new(typeof(Label))
            {
                Binding = new Binding("IsCompany"),
                Value = true,
            };
            companyTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.TagCompany });

            Style tagStyle = new(typeof(Label))
            {
                BasedOn = (Style)LookupStaticResource("Style.Core.Label.Default"),
            };
            tagStyle.Triggers.Add(companyTrigger);
            // This setter supplies the default tag text that the trigger replaces.
            tagStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.TagPerson });

            // The label gets its text only through the style. A locally set Text would take
            // precedence and hide both the setter and the trigger.
            Label tagLabel = new()
            {
                Margin = new Thickness(4, 6),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = tagStyle,
            };
            tagBorder.Content = tagLabel;
            grid.Children.Add(tagBorder);

            // Name and address
            Label addressLabel = new()
            {
                Margin = new Thickness(8),
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)LookupStaticResource("Style.Core.Label.Default"),
            };
            Grid.SetColumn(addressLabel, 1);
            Grid.SetRowSpan(addressLabel, 2);

            FormattedString addressText = new();

            Span nameSpan = new();
            nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
            nameSpan.FontAttributes = FontAttributes.Bold;
            // Bold text at Body size makes the name stand out from the other spans, which use the
            // label's default style.
            nameSpan.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Span));
            addressText.Spans.Add(nameSpan);
            // The literal spans shape three lines: the name, then the street, then the zip code
            // and city joined by a space.
            addressText.Spans.Add(new Span { Text = "\n" });

            Span streetSpan = new();
            // Only the first entry of Addresses is shown. The street, zip and city spans all bind
            // into that same entry.
            streetSpan.SetBinding(Span.TextProperty, new Binding("Addresses[0].Street"));
            addressText.Spans.Add(streetSpan);
            addressText.Spans.Add(new Span { Text = "\n" });

            Span zipSpan = new();
            zipSpan.SetBinding(Span.TextProperty, new Binding("Addresses[0].Zip"));
            addressText.Spans.Add(zipSpan);
            addressText.Spans.Add(new Span { Text = " " });

            Span citySpan = new();
            citySpan.SetBinding(Span.TextProperty, new Binding("Addresses[0].City"));
            addressText.Spans.Add(citySpan);

            addressLabel.FormattedText = addressText;
            grid.Children.Add(addressLabel);

            swipeView.Content = grid;
            return swipeView;
        }

        /// <summary>
        /// The Size lookup is unboxed to double, so DefaultIconSize must resolve. A null result
        /// makes the cast throw NullReferenceException.
        /// </summary>
        FontImageSource CreateCustomerItemIcon(string glyph) => new()
        {
            FontFamily = (string)LookupStaticResource("MaterialDesignIcons"),
            Glyph = glyph,
            Size = (double)LookupStaticResource("DefaultIconSize"),
        };

        object LookupStaticResource(string key)
        {
            // Keys defined in this dictionary win over application-level keys with the same name.
            if (TryGetValue(key, out object value))
                return value;
            // When Application.Current is null, the comparison yields false instead of throwing,
            // and the method falls through to return null.
            if (Application.Current?.Resources.TryGetValue(key, out value) == true)
                return value;
            return null;
        }
    }
}
