/*
 * Code-behind for the incoming charges page; it loads its markup and binds the page to a data
 * service held in a static property.
 */
using TelmeNia.Print3d.Communication;
using TelmeNia.Print3d.Core.Utilities;

namespace PrintCostCalculator3d.Pages.Standard.Library;

public partial class IncomingChargesPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public IncomingChargesPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
