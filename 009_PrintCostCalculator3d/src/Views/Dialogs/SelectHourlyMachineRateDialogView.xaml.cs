/*
 * The control is built entirely from its XAML, with no logic in code.
 */
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs
{
    /// <summary>
    /// Interaktionslogik für SelectHourlyMachineRateDialogView.xaml
    /// </summary>
    public partial class SelectHourlyMachineRateDialogView : UserControl
    {
        public SelectHourlyMachineRateDialogView()
        {
            // Parses the markup and attaches its element tree to this control.
            InitializeComponent();
        }
    }
}
