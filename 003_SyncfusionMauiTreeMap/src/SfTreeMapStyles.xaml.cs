/*
 * Resource dictionary whose compiled XAML resources are loaded by InitializeComponent when it is
 * constructed.
 */
namespace Syncfusion.Maui.TreeMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SfTreeMapStyles : ResourceDictionary
    {
        public SfTreeMapStyles()
        {
            InitializeComponent();
        }
    }
}
