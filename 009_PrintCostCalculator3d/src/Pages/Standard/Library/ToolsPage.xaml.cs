/*
 * Code-behind for the tools page; each instance binds to the same static data service.
 */
using TelmeNia.Print3d.Communication;

namespace PrintCostCalculator3d.Pages.Standard.Library;
public partial class ToolsPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public ToolsPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
