/*
 * Code-behind for a dialog user control that loads its XAML-defined controls.
 */
using System;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;
/// <summary>
/// Interaction logic for NewMaterialDialog.xaml
/// </summary>
public partial class NewMaterialDialog : UserControl
{
    public NewMaterialDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Only forwards to the base, so initialization is unchanged.
    /// </summary>
    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);
    }
}
