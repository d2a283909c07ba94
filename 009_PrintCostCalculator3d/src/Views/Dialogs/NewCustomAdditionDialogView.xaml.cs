using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewCustomAdditionDialogView.xaml
/// </summary>
public partial class NewCustomAdditionDialogView : UserControl
{
    public NewCustomAdditionDialogView()
    {
        // Loads the XAML; tbName, nudOrder and the other named controls are null before this.
        InitializeComponent();
    }
}
