/*
 * Builds in code the visual for one resource entry in a list: a 48-unit icon column and a text
 * column holding the bound name and description, with a full-width button underneath that opens
 * the entry's URL through a command found on an ancestor view model. Styles and colours come from
 * FindTemplateResource, which checks this dictionary before the application's resources. The
 * bindings expect each item's binding context to expose Resource, Description and ResourceUrl.
 */
using TelmeNia.Shared.Core.Documentation;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private object LoadResourceInfoItem()
        {
            // Row 0 takes the remaining height for the icon and text, row 1 sizes itself to the
            // button, and column 0 is fixed at 48 units for the icon.
            Grid grid = new()
            {
                Padding = new Thickness(2),
                Margin = new Thickness(1),
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto),
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(48)),
                    new ColumnDefinition(GridLength.Star),
                },
            };

            Label iconLabel = new()
            {
                Margin = new Thickness(3.5, 0, 0, 0),
            };
            // When a key is found in neither dictionary, FindTemplateResource returns null and
            // that null is what gets assigned here.
            iconLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Icon"));
            iconLabel.SetValue(Label.TextProperty, SyncfusionIcons.Fav);
            iconLabel.SetValue(Label.TextColorProperty, FindTemplateResource("Red"));
            iconLabel.SetValue(Label.FontSizeProperty, 24d);
            grid.Children.Add(iconLabel);

            StackLayout textStack = new()
            {
                Spacing = 1,
                Padding = new Thickness(2, 5, -10, 0),
            };
            Grid.SetColumn(textStack, 1);

            Label nameLabel = new()
            {
                LineBreakMode = LineBreakMode.NoWrap,
            };
            nameLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Primary"));
            // Binding paths resolve against the list item's binding context, not against the page.
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(ResourceInfo.Resource)));
            textStack.Children.Add(nameLabel);

            Label descriptionLabel = new();
            Grid.SetRow(descriptionLabel, 1);
            descriptionLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Default"));
            descriptionLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding(nameof(ResourceInfo.Description)));
            descriptionLabel.SetValue(Label.FontSizeProperty, 12d);
            textStack.Children.Add(descriptionLabel);

            grid.Children.Add(textStack);

            Button linkButton = new()
            {
                Text = Strings.ViewInBrowser,
                CornerRadius = 4,
            };
            Grid.SetRow(linkButton, 1);
            Grid.SetColumnSpan(linkButton, 2);
            // Ancestor level 1 picks the nearest ancestor whose binding context is a
            // BaseViewModel, so the command comes from that view model rather than from the item.
            linkButton.SetBinding(Button.CommandProperty, new Binding(
                "OpenUriCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BaseViewModel), 1)));
            linkButton.SetBinding(Button.CommandParameterProperty, new Binding(nameof(ResourceInfo.ResourceUrl)));
            linkButton.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Button.LinkRound"));
            grid.Children.Add(linkButton);

            return grid;
        }

        /// <summary>
        /// A key in this dictionary wins over an application key with the same name; if
        /// Application.Current is null, the second lookup is skipped and null is returned.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (TryGetValue(key, out object value))
                return value;
            // The comparison with true is needed because the null-conditional call yields a
            // nullable bool.
            if (Application.Current?.Resources.TryGetValue(key, out value) == true)
                return value;
            return null;
        }
    }
}
