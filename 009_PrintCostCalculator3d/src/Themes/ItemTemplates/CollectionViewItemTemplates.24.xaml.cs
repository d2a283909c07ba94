/*
 * Backs a resource dictionary whose markup is compiled ahead of time and whose entries are loaded
 * when the constructor runs.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation(XamlCompilationOptions.Compile)]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required by design")]
public partial class CollectionViewItemTemplates : ResourceDictionary
{
    public CollectionViewItemTemplates()
    {
        // Loads the resources defined in markup; without this call the dictionary stays empty.
        InitializeComponent();
    }
}
