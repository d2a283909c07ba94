/*
 * Instantiates a XAML-defined control; the code-behind contributes nothing beyond loading the
 * markup.
 */
using PrintCostCalculator3d.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs
{
    /// <summary>
    /// Interaktionslogik für SelectMaterialFromPresetsDialog.xaml
    /// </summary>
    public partial class SelectMaterialFromPresetsDialog : UserControl
    {
        public SelectMaterialFromPresetsDialog()
        {
            // Skipping this leaves the control empty, as its content exists only in XAML.
            InitializeComponent();
        }
    }
}
