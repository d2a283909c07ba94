
/*
 * Maintenance filter adding nothing beyond what ListViewFilterBase provides.
 */
namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterMaintenance : ListViewFilterBase
{

}
