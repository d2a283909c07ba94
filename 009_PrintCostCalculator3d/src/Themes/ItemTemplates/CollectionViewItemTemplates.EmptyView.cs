/*
 * Builds a centered label with the localized no-items text, styled by the default label style from
 * this dictionary or, failing that, the application resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
    private object LoadDataTemplate()
    {
        Label label = new()
        {
            Text = Strings.NoItemsAvailableDots,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
        };

        object style = null;
        // Application.Current can be null, so the fallback lookup is skipped then.
        if (!TryGetValue("Style.Core.Label.Default", out style))
            Application.Current?.Resources.TryGetValue("Style.Core.Label.Default", out style);
        // Yields null if no entry was found or it isn't a Style.
        label.Style = style as Style;

        return label;
    }
}
