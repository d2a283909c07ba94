/*
 * Gives this resource dictionary a constructor that loads its XAML-defined entries.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CarouselViewItemTemplates : ResourceDictionary
    {
        public CarouselViewItemTemplates()
        {
            // Without this call, the markup's resources would never be added.
            InitializeComponent();
        }
    }
}
