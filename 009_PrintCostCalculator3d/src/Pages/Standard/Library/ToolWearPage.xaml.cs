/*
 * Code-behind for the tool wear page; it builds the markup, then binds the page to a static data
 * service.
 */
using TelmeNia.Print3d.Communication;
using TelmeNia.Print3d.Core.Utilities;

namespace PrintCostCalculator3d.Pages.Standard.Library;

public partial class ToolWearPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public ToolWearPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
