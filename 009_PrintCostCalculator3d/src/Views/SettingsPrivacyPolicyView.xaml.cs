/*
 * Code-behind for the privacy policy settings page that creates its view model with the shared
 * MahApps dialog coordinator and sets it as data context, with no hide or show hooks.
 */
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

/// <summary>
/// Interaktionslogik für SettingsPrivacyPolicyView.xaml
/// </summary>
public partial class SettingsPrivacyPolicyView : UserControl
{
    #region Private Fields

    private readonly SettingsPrivacyPolicyViewModel _viewModel = new(DialogCoordinator.Instance);

    #endregion

    #region Constructors

    /// <summary>
    /// ctor
    /// </summary>
    public SettingsPrivacyPolicyView()
    {
        InitializeComponent();
        DataContext = _viewModel;
    }

    #endregion
}
