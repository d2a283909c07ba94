/*
 * Binds the material stock page to the shared data service and refreshes its stock quantities
 * whenever the page loads.
 */
using TelmeNia.Print3d.Communication;

namespace PrintCostCalculator3d.Pages.Standard.Library;

public partial class MaterialStockPage : HandlerContentPage
{
    #region Properties
    /// <summary>
    /// Read once from Shared.DataService when the type initializes; a later reassignment of
    /// Shared.DataService is not picked up here.
    /// </summary>
    public static SQLiteService DataService { get; private set; } = Shared.DataService;

    public static bool IsMobile => DataService.IsMobile;
    #endregion

    #region Constructor
    public MaterialStockPage()
    {
        InitializeComponent();
        BindingContext = DataService;
        Loaded += MaterialStockPage_Loaded;
    }
    #endregion

    #region Events

    private void MaterialStockPage_Loaded(object? sender, EventArgs e)
    {
        DataService.RefreshMaterialStockQuantities();
    }
    #endregion
}
