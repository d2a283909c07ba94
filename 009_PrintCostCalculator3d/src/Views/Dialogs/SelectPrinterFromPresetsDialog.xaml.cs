/*
 * Builds a user control from markup alone; no data context is set here, so bindings rely on one
 * supplied from outside.
 */
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs
{
    /// <summary>
    /// Interaktionslogik für SelectPrinterFromPresetsDialog.xaml
    /// </summary>
    public partial class SelectPrinterFromPresetsDialog : UserControl
    {
        public SelectPrinterFromPresetsDialog()
        {
            InitializeComponent();
        }
    }
}
