/*
 * Builds a WPF dialog control purely from its XAML; the code-behind adds no logic or data context.
 */
using System.Windows;
using System.Windows.Controls;
using PrintCostCalculator3d.ViewModels.Dialogs;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaktionslogik für NewSlicerCommandDialogView.xaml
/// </summary>
public partial class NewSlicerCommandDialogView : UserControl
{
    public NewSlicerCommandDialogView()
    {
        InitializeComponent();
    }
}
