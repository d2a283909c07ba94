using TelmeNia.Print3d.Communication;
using PrintCostCalculator3d.CustomControls.Popups;
using System;

namespace PrintCostCalculator3d.Pages.Standard.Library;

public partial class PrinterStockPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public PrinterStockPage() : base()
    {
        InitializeComponent();
        BindingContext = DataService;
        Loaded += PrinterStockPage_Loaded;
    }

    #endregion

    #region Methods
    #endregion

    #region Events

    private void PrinterStockPage_Loaded(object? sender, EventArgs e)
    {
        DataService.RefreshPrinters();
#if BETA
        DataService.RefreshVendors();
#endif
    }

    #endregion
}
