using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views.Dialogs;

/// <summary>
/// Interaction logic for NewLicenseDialog.xaml
/// </summary>
public partial class NewLicenseDialog : UserControl
{
    public NewLicenseDialog()
    {
        // Loads the XAML, creating PasswordBoxPassword and hooking UserControl_Loaded to Loaded.
        InitializeComponent();
    }

    /// <summary>
    /// Runs once the control is in the visual tree; focusing any earlier can fail.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Start with focus in the password box on the New License window.

        PasswordBoxPassword.Focus();
    }
}
