/*
 * Supplies the About page with library and resource lists and with commands that open links. The
 * constructor copies both documentation lists into observable collections once. OpenWebSite opens
 * a URI by its string form, and OpenSocialMediaPage maps a service name to a URI and then calls
 * OpenWebSite. Both commands mark the view model busy while working and log any exception instead
 * of letting it escape.
 */
using TelmeNia.Shared.Core.Documentation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels;

public partial class AboutPageViewModel : BaseViewModel
{
    #region Properties    
    [ObservableProperty]
    public partial ObservableCollection<LibraryInfo> Libraries { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<ResourceInfo> Resources { get; set; }
    #endregion

    #region Constructor
    public AboutPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        // Libraries
        ObservableCollection<LibraryInfo> libs = [];
        // The items go into a local collection that is assigned once, so the property raises a
        // single change notification instead of one per item.
        foreach (LibraryInfo item in Models.Documentation.LibraryManager.List)
        {
            libs.Add(item);
        }
        Libraries = libs;

        // Resources
        ObservableCollection<ResourceInfo> resources = [];
        foreach (ResourceInfo item in Models.Documentation.ResourceManager.List)
        {
            resources.Add(item);
        }
        Resources = resources;

        UpdateVersionBuild();
    }
    #endregion

    #region Commands
    [RelayCommand]
    private async Task OpenWebSite(object uri)
    {
        try
        {
            await SetBusyAsync();
            // A null parameter makes ToString throw here; the catch logs it and the busy flag is
            // still cleared below.
            await Utilities.ConfirmExternalUriHelper.OpenExternalUriAsync(uri.ToString()!, true);
        }
        catch (Exception exc)
        {
            Models.EventLogger.EventManager.Instance.LogError(exc, dispatcher: null);
        }
        await SetBusyAsync(false);
    }

    [RelayCommand]
    private async Task OpenSocialMediaPage(object parameter)
    {
        try
        {
            await SetBusyAsync();
            if (parameter is string mediaAsString)
            {
                // Any string other than the first two, including "Github", maps to the repository
                // link; a parameter that is not a string opens nothing.
                Uri? uri = mediaAsString switch
                {
                    "Facebook" => new Uri("https://www.facebook.com/example.page"),
                    "Instagram" => new Uri("https://www.instagram.com/example.page/"),
                    "Github" or _ => new Uri("https://github.com/example-owner/3dPrintCostCalculatorApp"),
                };
                if (uri != null)
                    await OpenWebSite(uri);
            }
        }
        catch (Exception exc)
        {
            Models.EventLogger.EventManager.Instance.LogError(exc, dispatcher: null);
        }
        await SetBusyAsync(false);
    }
    #endregion
}
