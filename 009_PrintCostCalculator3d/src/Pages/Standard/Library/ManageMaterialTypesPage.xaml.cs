/*
 * Code-behind for the material types page; it builds its markup and binds the page to a shared
 * data service.
 */
using TelmeNia.Print3d.Communication;

namespace PrintCostCalculator3d.Pages.Standard.Library;
public partial class ManageMaterialTypesPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public ManageMaterialTypesPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
