using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewCustomerDialog.xaml
/// </summary>
public partial class NewCustomerDialog : UserControl
{
    public NewCustomerDialog()
    {
        // Loads the XAML; the btnSave and btnCancel fields are null until this runs.
        InitializeComponent();
    }
}
