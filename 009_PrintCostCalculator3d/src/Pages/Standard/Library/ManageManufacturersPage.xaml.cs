/*
 * Code-behind for the manufacturers page; the whole page binds to one data service that all
 * instances share.
 */
using TelmeNia.Print3d.Communication;
using TelmeNia.Print3d.SQLite;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Pages.Standard.Library;
public partial class ManageManufacturersPage : HandlerContentPage
{
    #region Properties
    /// <summary>
    /// Pages built earlier keep the instance they were bound to if this property is later replaced.
    /// </summary>
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public ManageManufacturersPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
