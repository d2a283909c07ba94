/*
 * Declares a partial resource dictionary whose XAML is processed through source generation.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlProcessing(XamlInflator.SourceGen, true)]
public partial class ListViewItemTemplates : ResourceDictionary {
    /// <summary>
    /// The constructor's own body does no work.
    /// </summary>
    public ListViewItemTemplates() {}
}
