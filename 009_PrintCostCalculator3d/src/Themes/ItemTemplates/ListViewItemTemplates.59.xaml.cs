namespace PrintCostCalculator3d.Themes.ItemTemplates;

/// <summary>
/// Resource dictionary holding all ListView item data templates.
/// </summary>
public partial class ListViewItemTemplates : ResourceDictionary
{
}
