namespace PrintCostCalculator3d.Themes.ItemTemplates;
public partial class CollectionViewItemTemplates : ResourceDictionary
{
}
