namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlProcessing(XamlInflator.SourceGen, true)]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CollectionViewItemTemplates : ResourceDictionary
{
}
