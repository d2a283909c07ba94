/*
 * Code-behind that loads a compiled XAML resource dictionary.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TreeViewItemTemplates : ResourceDictionary
{
    public TreeViewItemTemplates()
    {
        // Adds the XAML-declared resources to this dictionary.
        InitializeComponent();
    }
}
