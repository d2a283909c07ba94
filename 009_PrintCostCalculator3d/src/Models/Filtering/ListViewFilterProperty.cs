/*
 * Filter option pairing a localized display name with a FilterProperty value; equality and hashing
 * use only the FilterProperty, so two entries that differ only in name count as the same option.
 */
using PrintCostCalculator3d.Enums;

namespace PrintCostCalculator3d.Models.Filtering;

public class ListViewFilterProperty
{
    #region Properties

    public string LocalisedName { get; set; } = string.Empty;

    public FilterProperty Property { get; set; }

    #endregion

    #region Overrides

    /// <summary>
    /// Returns the name, so any list that shows items through ToString displays it.
    /// </summary>
    public override string ToString()
    {
        return LocalisedName;
    }
    public override bool Equals(object obj)
    {
        // A null or other-typed obj fails the pattern match and yields false.
        return obj is ListViewFilterProperty property && Property.Equals(property.Property);
    }
    public override int GetHashCode()
    {
        return Property.GetHashCode();
    }
    #endregion
}
