using TelmeNia.Print3d.SQLite;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlFilePath("Themes\\ItemTemplates\\ListViewItemTemplates.xaml")]
public partial class ListViewItemTemplates : ResourceDictionary
{
}
