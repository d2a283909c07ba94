/*
 * Constructs a XAML-defined user control whose code-behind holds no state, handlers or bindings of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using PrintCostCalculator3d.ViewModels.Dialogs;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewSupplierDialog.xaml
/// </summary>
public partial class NewSupplierDialog : UserControl
{
    public NewSupplierDialog()
    {
        InitializeComponent();
    }
}
