/*
 * Loads the control's layout from XAML, with no fields, events or logic added in code.
 */
using System.Windows;
using System.Windows.Controls;
using PrintCostCalculator3d.ViewModels.Dialogs;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewWorkstepDialog.xaml
/// </summary>
public partial class NewWorkstepDialog : UserControl
{
    public NewWorkstepDialog()
    {
        InitializeComponent();
    }
}
