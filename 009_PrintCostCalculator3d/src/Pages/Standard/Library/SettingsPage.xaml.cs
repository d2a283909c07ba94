/*
 * Code-behind for the settings page; its markup binds to a data service that all instances share.
 */
using TelmeNia.Print3d.Communication;

namespace PrintCostCalculator3d.Pages.Standard.Library;
public partial class SettingsPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public SettingsPage()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion
}
