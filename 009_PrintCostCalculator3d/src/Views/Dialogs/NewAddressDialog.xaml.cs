using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewAddressDialog.xaml
/// </summary>
public partial class NewAddressDialog : UserControl
{
    public NewAddressDialog()
    {
        // Loads the XAML; the btnSave and btnCancel fields are null until this runs.
        InitializeComponent();
    }
}
