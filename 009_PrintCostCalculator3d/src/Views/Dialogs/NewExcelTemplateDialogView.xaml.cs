using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewExcelTemplateDialogView.xaml
/// </summary>
public partial class NewExcelTemplateDialogView : UserControl
{
    public NewExcelTemplateDialogView()
    {
        // Loads the XAML; tbTemplatePath, lbSettings and the buttons are null before this.
        InitializeComponent();
    }
}
