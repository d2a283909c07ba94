/*
 * Builds one item view for a change entry: a label whose formatted text reads as an icon, a space,
 * the bound changelog text, then the converted type in parentheses. Styles, the icon font and the
 * converter are looked up by key, first in the owning dictionary held in root and then in
 * application resources. A missing key stops the build with an exception.
 */
using TelmeNia.Shared.Core.Documentation;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
{
    private sealed class ChangeInfoTemplateLoader
    {
        public ChangeInfoTemplateLoader()
        {
        }

        /// <summary>
        /// Should be set before LoadDataTemplate runs; while it is null, lookups use only
        /// application resources.
        /// </summary>
        internal CollectionViewItemTemplates root;

        /// <summary>
        /// Each call makes a new label and spans, so items never share view instances.
        /// </summary>
        internal global::System.Object LoadDataTemplate()
        {
            Label label = new Label();
            label.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            label.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(16, 8));

            FormattedString formattedText = new FormattedString();

            Span iconSpan = new Span();
            iconSpan.SetValue(Span.TextProperty, SyncfusionIcons.NewMessage);
            iconSpan.SetValue(Span.FontFamilyProperty, FindResource("FontIcons"));
            formattedText.Spans.Add(iconSpan);

            Span separatorSpan = new Span();
            separatorSpan.SetValue(Span.TextProperty, " ");
            formattedText.Spans.Add(separatorSpan);

            Span changelogSpan = new Span();
            changelogSpan.SetBinding(Span.TextProperty, new Binding(nameof(ChangeInfo.Changelog)));
            formattedText.Spans.Add(changelogSpan);

            Span openBracketSpan = new Span();
            openBracketSpan.SetValue(Span.TextProperty, " (");
            formattedText.Spans.Add(openBracketSpan);

            Span typeSpan = new Span();
            IValueConverter typeConverter = (IValueConverter)FindResource("ChangeLogTypeLocalizedStringConverter");
            // The converter maps the Type value to display text; its key must resolve, or
            // FindResource throws before any binding is set.
            typeSpan.SetBinding(Span.TextProperty, new Binding(nameof(ChangeInfo.Type), converter: typeConverter));
            formattedText.Spans.Add(typeSpan);

            Span closeBracketSpan = new Span();
            closeBracketSpan.SetValue(Span.TextProperty, ")");
            formattedText.Spans.Add(closeBracketSpan);

            label.SetValue(Label.FormattedTextProperty, formattedText);
            return label;
        }

        private object FindResource(string key)
        {
            if (root != null && root.TryGetValue(key, out object value))
            {
                return value;
            }
            // Reached when root is null or lacks the key; the out variable from the first lookup
            // is reused here.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new XamlParseException($"StaticResource not found for key {key}");
        }
    }
    
}
