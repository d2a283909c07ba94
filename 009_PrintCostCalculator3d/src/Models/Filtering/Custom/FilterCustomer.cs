/*
 * Customer filter holding two lists of filter properties, one for customer types and one for
 * handlers.
 */
namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterCustomer : ListViewFilterBase
{

    public List<ListViewFilterProperty> CustomerTypePropertiesList { get; set; } = [];
    public List<ListViewFilterProperty> HandlerPropertiesList { get; set; } = [];
}
