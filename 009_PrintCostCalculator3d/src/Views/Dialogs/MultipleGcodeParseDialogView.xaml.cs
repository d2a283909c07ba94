using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for MultipleGcodeParseDialogView.xaml
/// </summary>
public partial class MultipleGcodeParseDialogView : UserControl
{
    public MultipleGcodeParseDialogView()
    {
        // Loads the XAML; named controls such as mslbGCode are null until this runs.
        InitializeComponent();
    }
}
