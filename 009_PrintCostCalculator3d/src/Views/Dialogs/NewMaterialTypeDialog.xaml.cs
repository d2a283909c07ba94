using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewMaterialTypeDialog.xaml
/// </summary>
public partial class NewMaterialTypeDialog : UserControl
{
    public NewMaterialTypeDialog()
    {
        // Loads the XAML; cbMaterialKind, tbName and tbSKU are null before this.
        InitializeComponent();
    }
}
