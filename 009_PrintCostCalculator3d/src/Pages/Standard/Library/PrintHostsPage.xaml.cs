/*
 * Code-behind for the print hosts page; it binds the page to a data service held statically.
 */
using TelmeNia.Print3d.Communication;

namespace PrintCostCalculator3d.Pages.Standard.Library;
public partial class PrintHostsPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public PrintHostsPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
