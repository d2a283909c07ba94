/*
 * Loads a XAML-defined user control; the constructor performs the generated initialization and
 * nothing else.
 */
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectSlicerConfigDialog.xaml
    /// </summary>
    public partial class SelectSlicerConfigDialog : UserControl
    {
        public SelectSlicerConfigDialog()
        {
            // Creates the elements the XAML declares.
            InitializeComponent();
        }
    }
}
