/*
 * Wraps a XAML-defined control whose constructor only loads the markup.
 */
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs
{
    /// <summary>
    /// Interaktionslogik für SelectGcodesDialogView.xaml
    /// </summary>
    public partial class SelectGcodesDialogView : UserControl
    {
        public SelectGcodesDialogView()
        {
            // Creates the XAML's named elements, so nothing may touch them before this call.
            InitializeComponent();
        }
    }
}
