/*
 * Builds the SevDesk synchronization settings page and binds it to a new view model.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsSynchronizationSevDeskPage : ContentPage
{
    public SettingsSynchronizationSevDeskPage()
	{
		InitializeComponent();
		Content = BaseLayout;
		// The same new instance is kept in the member and used as the binding source.
		BindingContext = SettingsSynchronizationSevDeskVM = new();
	}
}
