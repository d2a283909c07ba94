/*
 * Code-behind for the vendors page; once its markup is built, the page binds to a static data
 * service for its content.
 */
using TelmeNia.Print3d.Communication;
using Newtonsoft.Json;

namespace PrintCostCalculator3d.Pages.Standard.Library;
public partial class ManageVendorsPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public ManageVendorsPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
