
/*
 * Storage filter matching on a capacity value and a full flag.
 */
namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterStorage3d : ListViewFilterBase
{
    public int Capacity { get; set; }
    public bool IsFull { get; set; }
}
