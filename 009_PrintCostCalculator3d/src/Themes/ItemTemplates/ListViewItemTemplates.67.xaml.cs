using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Repetier.Models;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
    }
}
