/*
 * Constructor loads the XAML markup; the event handler toggles ShowDetails on the Workstep
 * currently selected in DefaultWorkstepListView.
 */
using CommunityToolkit.Maui.Views;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates
{
	public CollectionViewItemTemplates()
	{
		InitializeComponent();
	}

	void ToggleCheckmark(object? sender, EventArgs e)
    {
		// No selection, or a selection that isn't a Workstep, leaves everything unchanged.
		if (DefaultWorkstepListView.SelectedItem != null && DefaultWorkstepListView.SelectedItem is Workstep ws)
		{
			ws.ShowDetails = !ws.ShowDetails;
		}
    }

}
