namespace PrintCostCalculator3d.Enums;

/// <summary>
/// The calculation value an exporter attribute writes (see <c>ExporterAttribute.Attributes</c>).
/// </summary>
public enum ExporterProperty
{
    CalculationList,
    CalculationFailrate,
    CalculationMargin,
    CalculationMaterial,
    CalculationPriceEnergy,
    CalculationPriceHandling,
    CalculationPricePrinter,
    CalculationPriceMaterial,
    CalculationPriceTax,
    CalculationPriceTotal,
    CalculationPriceWorksteps,
    CalculationPrinter,
    CalculationPrintTime,
    CalculationQuantity,
}
