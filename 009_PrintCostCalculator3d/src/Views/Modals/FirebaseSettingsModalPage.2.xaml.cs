/*
 * Defines a content page whose constructor only loads its XAML-defined layout.
 */
using CommunityToolkit.Mvvm.Input;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FirebaseSettingsModalPage : ContentPage
{
	public FirebaseSettingsModalPage()
	{
		InitializeComponent();
	}
}
