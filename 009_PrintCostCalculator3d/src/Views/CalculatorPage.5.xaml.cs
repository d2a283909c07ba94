using PrintCostCalculator3d.Events;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

[QueryProperty(nameof(GCodeBase64), "GCodeBase64")]
[QueryProperty(nameof(GCodeFromPrinterBase64), "GCodeFromPrinterBase64")]
public partial class CalculatorPage : ContentPage
{
    
}
