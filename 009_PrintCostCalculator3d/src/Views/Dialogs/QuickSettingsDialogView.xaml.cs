/*
 * Code-behind that only turns the paired XAML into a live control; everything visible is defined
 * in markup.
 */
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaktionslogik für QuickSettingsDialogView.xaml
/// </summary>
public partial class QuickSettingsDialogView : UserControl
{
    public QuickSettingsDialogView()
    {
        InitializeComponent();
    }
}
