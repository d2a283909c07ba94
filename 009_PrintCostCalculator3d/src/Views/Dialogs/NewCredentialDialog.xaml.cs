using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewCredentialDialog.xaml
/// </summary>
public partial class NewCredentialDialog : UserControl
{
    public NewCredentialDialog()
    {
        // Loads the XAML, creating TextBoxName and hooking UserControl_Loaded to Loaded.
        InitializeComponent();
    }
    /// <summary>
    /// Runs once the control is in the visual tree; focusing any earlier can fail.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Start with focus in the name box on the New Credential window.

        TextBoxName.Focus();
    }
}
