/*
 * Code-behind for a user control whose content and behaviour are declared wholly in its XAML file.
 */
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectPrinterDialog.xaml
    /// </summary>
    public partial class SelectPrinterDialog : UserControl
    {
        public SelectPrinterDialog()
        {
            InitializeComponent();
        }
    }
}
