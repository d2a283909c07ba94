/*
 * Builds, in code, the row layout used for each calculation in a list. The row is a SwipeView
 * holding a four-column Grid: the name and creation date, read-only option check boxes, the
 * customer's address, lists of printers and materials, and the totals. LoadDataTemplate assembles
 * the tree, and static helpers create the swipe items, the menu items, the option rows and the
 * resource lists. Delete, edit and view commands are bound through the nearest ancestor
 * CollectionView's BindingContext, and the row's own item is passed as the command parameter.
 * Styles, colors, fonts, sizes and nested templates are all read from application resources by
 * key.
 */
using System.Collections.Generic;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
    private sealed partial class CalculationItemTemplateLoader
    {
        /// <summary>
        /// Each call returns a fresh element tree whose bindings resolve against the BindingContext
        /// the item receives. Every resource key it uses must already be in
        /// Application.Current.Resources, or GetStaticResource throws KeyNotFoundException partway
        /// through building the row.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var swipeView = new SwipeView();
            // The name scope is attached to this row's root, so each row gets its own scope and
            // the "Grid" name registered below cannot collide with the same name in other rows.
            var nameScope = new NameScope();
            NameScope.SetNameScope(swipeView, nameScope);

            // Delete is the only left swipe item, while edit and view both sit on the right, so
            // deleting needs a swipe in a different direction from the other actions.
            swipeView.LeftItems.Add(CreateCalculationSwipeItem(Strings.Delete, "BindingContext.DeleteItemCommand", "Red", MaterialIcons.DeleteOutline));
            swipeView.RightItems.Add(CreateCalculationSwipeItem(Strings.Edit, "BindingContext.EditItemCommand", "Green", MaterialIcons.PencilOutline));
            swipeView.RightItems.Add(CreateCalculationSwipeItem(Strings.View, "BindingContext.ViewItemCommand", "Green", MaterialIcons.ViewCompactOutline));

            // Columns: 0 Auto (name and options), 1 at 0.25* (customer), 2 at 1* (printers and
            // materials), 3 Auto (totals). After the Auto columns and the three 16-unit gaps are
            // taken out, the star space is split 1:4. For example, 500 units left over gives 100
            // to the customer and 400 to the resource lists.
            var grid = new Grid
            {
                Padding = new Thickness(16, 12),
                ColumnSpacing = 16,
                RowSpacing = 2,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(0.25, GridUnitType.Star)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)),
            };
            ((INameScope)nameScope).RegisterName("Grid", grid);
            // The same string serves as both the registered scope name and the StyleId.
            grid.StyleId = "Grid";

            // The context flyout repeats the three swipe commands in the order edit, view, delete,
            // through the same helper-built bindings, so both ways of acting on a row reach the
            // same commands.
            var menuFlyout = new MenuFlyout();
            menuFlyout.Add(CreateCalculationMenuItem(Strings.Edit, "BindingContext.EditItemCommand", MaterialIcons.PencilOutline));
            menuFlyout.Add(CreateCalculationMenuItem(Strings.View, "BindingContext.ViewItemCommand", MaterialIcons.ViewCompactOutline));
            menuFlyout.Add(CreateCalculationMenuItem(Strings.Delete, "BindingContext.DeleteItemCommand", MaterialIcons.DeleteOutline));
            FlyoutBase.SetContextFlyout(grid, menuFlyout);

            // Name and creation date
            var nameLabel = new Label
            {
                Style = (Style)GetStaticResource("Style.Core.Label.Default"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            // Renders as the bold name followed by the creation date in parentheses. Created has
            // no string format, so it appears in its default string form.
            var nameText = new FormattedString();
            var nameSpan = new Span { FontAttributes = FontAttributes.Bold };
            nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
            // The font size goes on the span itself, because the label's style applies to the
            // label and not to its individual spans.
            nameSpan.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Span));
            nameText.Spans.Add(nameSpan);
            nameText.Spans.Add(new Span { Text = " (" });
            var createdSpan = new Span();
            createdSpan.SetBinding(Span.TextProperty, new Binding("Created"));
            nameText.Spans.Add(createdSpan);
            nameText.Spans.Add(new Span { Text = ")" });
            nameLabel.FormattedText = nameText;
            grid.Children.Add(nameLabel);

            // Applied cost options
            var optionsBorder = new Border
            {
                Margin = new Thickness(4, 0),
                Style = (Style)GetStaticResource("Style.Core.Border.Expander"),
            };
            // The options block sits in row 1 of the default column 0, directly under the name.
            Grid.SetRow(optionsBorder, 1);
            var optionsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)),
            };
            // Each call fills one row of the options grid, with a disabled check box bound to a
            // boolean and a caption beside it.
            AddCalculationOption(optionsGrid, 0, "ApplyEnergyCost", Strings.EnergyCosts);
            AddCalculationOption(optionsGrid, 1, "ApplyProcedureSpecificAdditions", Strings.ProcedureAddition);
            AddCalculationOption(optionsGrid, 2, "ApplyEnhancedMarginSettings", Strings.EnhancedMarginCalculationSettings);
            optionsBorder.Content = optionsGrid;
            grid.Children.Add(optionsBorder);

            // Customer
            var customerLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            // The customer block spans both rows of column 1.
            Grid.SetColumn(customerLabel, 1);
            Grid.SetRowSpan(customerLabel, 2);
            var customerStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)GetStaticResource("Style.Core.Label.Default"),
            };
            // When Customer is null the trigger shows the placeholder text and clears
            // FormattedText by setting it to null; any non-null FormattedText takes precedence over
            // Text on a Label, so without that second setter the bound spans would hide the
            // placeholder.
            customerStyle.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Customer"),
                Value = null,
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = Strings.NoCustomerSelectedDots },
                    new Setter { Property = Label.FormattedTextProperty, Value = null },
                },
            });
            // Builds an address block: the bold customer name, then the street on the next line,
            // then zip and city separated by a space. Only the first entry of Addresses is shown.
            var customerText = new FormattedString();
            var customerNameSpan = new Span { FontAttributes = FontAttributes.Bold };
            customerNameSpan.SetBinding(Span.TextProperty, new Binding("Customer.Name"));
            customerNameSpan.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Span));
            customerText.Spans.Add(customerNameSpan);
            customerText.Spans.Add(new Span { Text = "\n" });
            var streetSpan = new Span();
            streetSpan.SetBinding(Span.TextProperty, new Binding("Customer.Addresses[0].Street"));
            customerText.Spans.Add(streetSpan);
            customerText.Spans.Add(new Span { Text = "\n" });
            var zipSpan = new Span();
            zipSpan.SetBinding(Span.TextProperty, new Binding("Customer.Addresses[0].Zip"));
            customerText.Spans.Add(zipSpan);
            customerText.Spans.Add(new Span { Text = " " });
            var citySpan = new Span();
            citySpan.SetBinding(Span.TextProperty, new Binding("Customer.Addresses[0].City"));
            customerText.Spans.Add(citySpan);
            // FormattedText is applied through the style rather than set directly. A locally set
            // value would outrank the style's trigger, and the trigger could then never clear it
            // for the placeholder.
            customerStyle.Setters.Add(new Setter { Property = Label.FormattedTextProperty, Value = customerText });
            customerLabel.Style = customerStyle;
            grid.Children.Add(customerLabel);

            // Printers and materials
            var resourcesBorder = new Border
            {
                Margin = new Thickness(4),
                Style = (Style)GetStaticResource("Style.Core.Border.Expander"),
            };
            Grid.SetColumn(resourcesBorder, 2);
            Grid.SetRowSpan(resourcesBorder, 2);
            var resourcesGrid = new Grid
            {
                Padding = new Thickness(4),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star)),
            };
            // Printers fill column 0 and materials fill column 1. Each has its header in the Auto
            // row and its list in the Star row.
            AddCalculationResourceList(resourcesGrid, 0, Strings.Printers, "AvailablePrinters", "DataTemplate.Custom.Printer3d.Selection");
            AddCalculationResourceList(resourcesGrid, 1, Strings.Materials, "AvailableMaterials", "DataTemplate.Custom.Material3d.Selection");
            resourcesBorder.Content = resourcesGrid;
            grid.Children.Add(resourcesBorder);

            // Totals
            var totalCostsLabel = new Label
            {
                Margin = new Thickness(4, 2),
                Style = (Style)GetStaticResource("Style.Core.Label.Medium"),
            };
            Grid.SetColumn(totalCostsLabel, 3);
            // C3 formats the value as currency with three decimal places. For example, 12.3456
            // shows as 12.346 with a currency symbol.
            totalCostsLabel.SetBinding(Label.TextProperty, new Binding("TotalCosts", stringFormat: "{0:C3}"));
            // The color is set as a local value, so it overrides any text color from the Medium
            // label style.
            totalCostsLabel.SetValue(Label.TextColorProperty, GetStaticResource("Green"));
            totalCostsLabel.VerticalTextAlignment = TextAlignment.Center;
            totalCostsLabel.HorizontalTextAlignment = TextAlignment.End;
            grid.Children.Add(totalCostsLabel);

            // Sits under the total in column 3, row 1, and reads as the quantity, a space, and the
            // localized piece/pieces word. For example, 3 becomes "3 " plus that word.
            var quantityLabel = new Label
            {
                Margin = new Thickness(4, 2),
                Style = (Style)GetStaticResource("Style.Core.Label.Default"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
            };
            Grid.SetColumn(quantityLabel, 3);
            Grid.SetRow(quantityLabel, 1);
            var quantityText = new FormattedString();
            var quantitySpan = new Span();
            quantitySpan.SetBinding(Span.TextProperty, new Binding("TotalQuantity"));
            quantityText.Spans.Add(quantitySpan);
            quantityText.Spans.Add(new Span { Text = " " });
            quantityText.Spans.Add(new Span { Text = Strings.PiecePieces });
            quantityLabel.FormattedText = quantityText;
            grid.Children.Add(quantityLabel);

            // The grid becomes the swipe content, and the SwipeView is what the template returns
            // as the row's root.
            swipeView.Content = grid;
            return swipeView;
        }

        /// <summary>
        /// The command path starts with "BindingContext." because the source is the nearest
        /// ancestor CollectionView, so the command comes from the list's context rather than the
        /// item. The "." binding passes the row's item itself, so the command knows which
        /// calculation to act on.
        /// </summary>
        static SwipeItem CreateCalculationSwipeItem(string text, string commandPath, string colorKey, string glyph)
        {
            var swipeItem = new SwipeItem { Text = text };
            swipeItem.SetBinding(MenuItem.CommandProperty, new Binding(commandPath, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
            swipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            // colorKey is a resource key, so "Red" and "Green" must be entries in the application
            // resources.
            swipeItem.SetValue(SwipeItem.BackgroundColorProperty, GetStaticResource(colorKey));

            var icon = new FontImageSource();
            icon.SetValue(FontImageSource.FontFamilyProperty, GetStaticResource("MaterialDesignIcons"));
            icon.Glyph = glyph;
            icon.SetValue(FontImageSource.ColorProperty, GetStaticResource("White"));
            // The cast requires the "DefaultIconSize" resource to hold a double, or the cast
            // throws InvalidCastException.
            icon.Size = (double)GetStaticResource("DefaultIconSize");
            swipeItem.IconImageSource = icon;
            return swipeItem;
        }

        /// <summary>
        /// Bound the same way as the swipe items, but with no background color. The icon color uses
        /// a dynamic resource, so it follows later changes to "PrimaryColor", whereas the static
        /// lookups here read their value once.
        /// </summary>
        static MenuFlyoutItem CreateCalculationMenuItem(string text, string commandPath, string glyph)
        {
            var menuItem = new MenuFlyoutItem { Text = text };
            menuItem.SetBinding(MenuItem.CommandProperty, new Binding(commandPath, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
            menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            var icon = new FontImageSource();
            icon.SetValue(FontImageSource.FontFamilyProperty, GetStaticResource("MaterialDesignIcons"));
            icon.Glyph = glyph;
            icon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            icon.Size = (double)GetStaticResource("DefaultIconSize");
            menuItem.IconImageSource = icon;
            return menuItem;
        }

        /// <summary>
        /// The check box is disabled, so it only reflects the bound boolean and cannot change it.
        /// The caption goes in column 1 of the same row.
        /// </summary>
        static void AddCalculationOption(Grid optionsGrid, int row, string path, string text)
        {
            var checkBox = new SfCheckBox { IsEnabled = false };
            Grid.SetRow(checkBox, row);
            checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(path));
            optionsGrid.Children.Add(checkBox);

            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.Style = (Style)GetStaticResource("Style.Core.Label.Small");
            label.Text = text;
            label.VerticalTextAlignment = TextAlignment.Center;
            optionsGrid.Children.Add(label);
        }

        /// <summary>
        /// The header goes in row 0 and the list in row 1 of the given column. The nested list
        /// takes its item template from resources by key and has selection turned off, so its items
        /// are display only.
        /// </summary>
        static void AddCalculationResourceList(Grid resourcesGrid, int column, string header, string itemsPath, string templateKey)
        {
            var headerLabel = new Label();
            Grid.SetColumn(headerLabel, column);
            headerLabel.Style = (Style)GetStaticResource("Style.Core.Label.Default");
            headerLabel.Text = header;
            resourcesGrid.Children.Add(headerLabel);

            var collectionView = new CollectionView();
            Grid.SetColumn(collectionView, column);
            Grid.SetRow(collectionView, 1);
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding(itemsPath));
            collectionView.SetValue(ItemsView.ItemTemplateProperty, GetStaticResource(templateKey));
            collectionView.SelectionMode = SelectionMode.None;
            resourcesGrid.Children.Add(collectionView);
        }

        /// <summary>
        /// Reads only Application.Current.Resources, not page or element resources. If there is no
        /// current application or the key is absent, it throws KeyNotFoundException naming the key
        /// instead of returning null.
        /// </summary>
        static object GetStaticResource(string key)
        {
            if (Application.Current?.Resources is ResourceDictionary resources && resources.TryGetValue(key, out var value))
            {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
