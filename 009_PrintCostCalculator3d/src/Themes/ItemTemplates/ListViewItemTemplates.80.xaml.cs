using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

/// <summary>
/// Defines the <see cref="ListViewItemTemplates" />
/// </summary>
public partial class ListViewItemTemplates : ResourceDictionary
{
}
