/*
 * Creates a user control from its XAML markup; any bindings resolve against a data context
 * assigned from outside.
 */
using System.Windows;
using System.Windows.Controls;
using PrintCostCalculator3d.ViewModels.Dialogs;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewWorkstepCategoryDialog.xaml
/// </summary>
public partial class NewWorkstepCategoryDialog : UserControl
{
    public NewWorkstepCategoryDialog()
    {
        InitializeComponent();
    }
}
