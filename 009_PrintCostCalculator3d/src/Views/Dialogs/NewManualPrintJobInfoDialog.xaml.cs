using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewManualPrintJobInfoDialog.xaml
/// </summary>
public partial class NewManualPrintJobInfoDialog : UserControl
{
    public NewManualPrintJobInfoDialog()
    {
        // Loads the XAML; nudQuantity and the other named controls are null before this.
        InitializeComponent();
    }
}
