/*
 * Code-behind for a dialog user control; it only loads the controls defined in its XAML.
 */
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewExcelExporterSettingDialogView.xaml
/// </summary>
public partial class NewExcelExporterSettingDialogView : UserControl
{
    public NewExcelExporterSettingDialogView()
    {
        InitializeComponent();
    }
}
