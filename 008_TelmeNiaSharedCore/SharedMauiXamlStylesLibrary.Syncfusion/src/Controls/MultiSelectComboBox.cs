using Syncfusion.Maui.Inputs;

namespace TelmeNia.Shared.Syncfusion.Controls
{
    /// <summary>
    /// The shared combo box of the data pages (printer pickers and the like); its look comes from
    /// Style.Syncfusion.MultiSelectComboBox.Default.
    /// </summary>
    public class MultiSelectComboBox : SfComboBox
    {
    }
}
