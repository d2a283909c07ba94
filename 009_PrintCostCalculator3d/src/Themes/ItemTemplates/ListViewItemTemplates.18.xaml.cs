/*
 * Code-behind for a XAML resource dictionary of list view item templates, whose constructor loads
 * the paired markup so its templates can be merged and looked up like other resources.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.WinUI.Core.Models;
using Microsoft.AppCenter.Crashes;
using PrintCostCalculator3d.Converter;
using PrintCostCalculator3d.Helpers;
using PrintCostCalculator3d.Localization;
using PrintCostCalculator3d.Pages.Settings;
using Syncfusion.Maui.TabView;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using PrintCostCalculator3d;
using TelmeNia.Shared.Core.Utilities;
using PrintCostCalculator3d.Pages;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
	public ListViewItemTemplates()
	{
		// InitializeComponent is generated from the paired XAML file; without this call the
		// dictionary would hold none of the templates declared in the markup.
		InitializeComponent();
	}
}
