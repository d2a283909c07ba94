using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewManufacturerDialog.xaml
/// </summary>
public partial class NewManufacturerDialog : UserControl
{
    public NewManufacturerDialog()
    {
        // Loads the XAML; tbName, ckbIsActive and the other named controls are null before this.
        InitializeComponent();
    }
}
