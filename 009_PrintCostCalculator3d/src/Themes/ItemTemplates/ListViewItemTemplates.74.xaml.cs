/*
 * Backs a XAML resource dictionary, loading its markup when constructed and answering an input's
 * Completed event by awaiting Save.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using CommunityToolkit.Mvvm.Input;
using Firebase.Auth;
using Microsoft.Maui.Layouts;
using PrintCostCalculator3d.Pages.PopUps;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.Services.Core;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    public ListViewItemTemplates()
    {

        InitializeComponent();
    }
    /// <summary>
    /// Event handlers must return void, so this is async void; the sender and event arguments go
    /// unused.
    /// </summary>
    private async void Input_Completed(object sender, EventArgs e) => await Save();
}
