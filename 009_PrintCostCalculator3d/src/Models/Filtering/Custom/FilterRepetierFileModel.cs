/*
 * Repetier file filter holding location properties, a current path, model groups and an
 * ignore-path flag, as plain properties without change notification.
 */
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterRepetierFileModel : ListViewFilterBase
{
    public List<ListViewFilterProperty> FileLocationPropertiesList { get; set; } = [];

    public string CurrentPath { get; set; } = string.Empty;
    public ObservableCollection<string> ModelGroups { get; set; } = [];

    public bool IgnorePath { get; set; }

}
