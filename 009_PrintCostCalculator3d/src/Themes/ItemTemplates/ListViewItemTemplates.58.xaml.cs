/*
 * Event handlers for list item templates that show Moonraker clients. Tapping an Entry gives it
 * focus, and a menu tap marks the bound client item as selected. When the selection changes, the
 * first added and first removed clients each have ServerName rebuilt from a base name plus at most
 * one status suffix. StripStatus removes earlier suffixes first, so repeated rebuilds never stack
 * them.
 */
using TelmeNia.API.Moonraker;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Properties;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class ListViewItemTemplates : ResourceDictionary
{
    #region Events
    #region EditorClicked
    void EditorClicked (System.Object sender, EventArgs e)
    {
        (sender as Entry)?.Focus ();
    }
    #endregion

    #region MenuItemSelected
    void MenuItemSelected (object? sender, EventArgs e)
    {
        if (sender is not SelectionListView grid)
            return;
        // The pattern only matches items that are not yet selected, so an item that is already
        // selected is left alone.
        if (grid.BindingContext is ListViewItem<MoonrakerClient> { IsSelected: false } item)
        {
            item.IsSelected = true;
            return;
        }
    }
    #endregion

    #region SelectionChanging
    void SelectionChanging (System.Object sender, Syncfusion.Maui.ListView.ItemSelectionChangingEventArgs e)
    {
        if (e.AddedItems?.FirstOrDefault () is ListViewItem<MoonrakerClient> client)
        {
            // Connecting wins over authentication failure, which wins over offline. Example:
            // "Printer(Offline / not responding)" while connecting becomes
            // "Printer(Connecting...)". An online, idle client gets no suffix. An empty base name
            // falls back to ServerUrl.
            client.Data.ServerName =
                $"{(string.IsNullOrEmpty (StripStatus (client.Data.ServerName)) ? client.Data.ServerUrl : StripStatus (client.Data.ServerName))}{(client.Data.IsConnecting || client.Data.AuthenticationFailed || !client.Data.IsOnline ? $"({(client.Data.IsConnecting ? "Connecting..." : client.Data.AuthenticationFailed ? "Authentication failed" : "Offline / not responding")})" : "")}";
        }
        if (e.RemovedItems?.FirstOrDefault() is ListViewItem<MoonrakerClient> clientRemove)
        {
            clientRemove.Data.ServerName =
                $"{(string.IsNullOrEmpty(StripStatus(clientRemove.Data.ServerName)) ? clientRemove.Data.ServerUrl : StripStatus(clientRemove.Data.ServerName))}{(clientRemove.Data.IsConnecting || clientRemove.Data.AuthenticationFailed || !clientRemove.Data.IsOnline ? $"({(clientRemove.Data.IsConnecting ? "Connecting..." : clientRemove.Data.AuthenticationFailed ? "Authentication failed" : "Offline / not responding")})" : "")}";
        }
    }

    static string StripStatus (string? name)
    {
        string[] suffixes = { "(Connecting...)", "(Authentication failed)", "(Offline / not responding)" };
        // Null becomes empty, which the caller treats as "use ServerUrl".
        string result = name ?? string.Empty;
        bool stripped;
        // This repeats until a pass strips nothing, so "A(Connecting...)(Offline / not
        // responding)" becomes "A".
        do
        {
            stripped = false;
            foreach (string suffix in suffixes)
            {
                if (result.EndsWith (suffix, StringComparison.Ordinal))
                {
                    result = result.Substring (0, result.Length - suffix.Length);
                    stripped = true;
                }
            }
        } while (stripped);
        return result;
    }
    #endregion
    #endregion
}
