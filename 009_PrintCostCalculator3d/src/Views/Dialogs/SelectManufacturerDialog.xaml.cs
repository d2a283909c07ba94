/*
 * Turns its XAML into a user control; any behaviour lives in the markup and its bindings.
 */
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectManufacturerDialog.xaml
    /// </summary>
    public partial class SelectManufacturerDialog : UserControl
    {
        public SelectManufacturerDialog()
        {
            // Generated from the XAML; builds the visual tree.
            InitializeComponent();
        }
    }
}
