/*
 * Builds a data template that shows one 3D print server client as a single horizontal row of
 * status controls and a refresh button. Its controls read the client's online, connecting and
 * authentication-failed flags through data triggers from the shared helper below, and bind to its
 * ping counter and its job and file counts.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.REST.Interfaces;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    internal static DataTemplate CreatePrint3dServerClientTemplate() => new(() =>
    {
        // Gray is the base color, shown while neither flag trigger is active.
        BoxView stateIndicator = new() { WidthRequest = 12, HeightRequest = 12, Color = Colors.Gray };
        stateIndicator.Triggers.Add(CreateTrigger(typeof(BoxView), nameof(IRestApiClient.IsOnline), BoxView.ColorProperty, Colors.Green));
        stateIndicator.Triggers.Add(CreateTrigger(typeof(BoxView), nameof(IRestApiClient.AuthenticationFailed), BoxView.ColorProperty, Colors.Red));

        ActivityIndicator connectingIndicator = new() { WidthRequest = 16, HeightRequest = 16 };
        // The spinner shows until the client is online, and it spins only while the connecting
        // flag is set.
        connectingIndicator.Triggers.Add(CreateTrigger(typeof(ActivityIndicator), nameof(IRestApiClient.IsOnline), VisualElement.IsVisibleProperty, false));
        connectingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IRestApiClient.IsConnecting)));

        Label pingLabel = new() { VerticalOptions = LayoutOptions.Center };
        // The ping text is dimmed to half opacity while connecting, and is fully opaque once
        // online.
        pingLabel.Triggers.Add(CreateTrigger(typeof(Label), nameof(IRestApiClient.IsOnline), VisualElement.OpacityProperty, 1d));
        pingLabel.Triggers.Add(CreateTrigger(typeof(Label), nameof(IRestApiClient.IsConnecting), VisualElement.OpacityProperty, 0.5d));
        pingLabel.SetBinding(Label.TextProperty, new Binding(nameof(IRestApiClient.PingCounter)));

        Label jobsLabel = new() { VerticalOptions = LayoutOptions.Center };
        // Binding the path Jobs.Count shows the size of the job collection rather than the
        // collection itself.
        jobsLabel.SetBinding(Label.TextProperty, new Binding($"{nameof(IPrint3dServerClient.Jobs)}.Count"));

        Label filesLabel = new() { VerticalOptions = LayoutOptions.Center };
        filesLabel.SetBinding(Label.TextProperty, new Binding($"{nameof(IPrint3dServerClient.Files)}.Count"));

        Button refreshButton = new() { Text = "Refresh" };
        refreshButton.Triggers.Add(CreateTrigger(typeof(Button), nameof(IRestApiClient.IsOnline), VisualElement.IsEnabledProperty, true));
        // The authentication-failed and connecting triggers turn the button off even when the
        // client is online.
        refreshButton.Triggers.Add(CreateTrigger(typeof(Button), nameof(IRestApiClient.AuthenticationFailed), VisualElement.IsEnabledProperty, false));
        refreshButton.Triggers.Add(CreateTrigger(typeof(Button), nameof(IRestApiClient.IsConnecting), VisualElement.IsEnabledProperty, false));
        // The item's binding context is the client, so the command is found on the nearest
        // ancestor whose binding context is an AppViewModel.
        refreshButton.SetBinding(Button.CommandProperty, new Binding(nameof(AppViewModel.RefreshItemCommand),
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AppViewModel))));
        // The path "." passes the client itself to the command.
        refreshButton.SetBinding(Button.CommandParameterProperty, new Binding("."));

        return new HorizontalStackLayout
        {
            Spacing = 8,
            Children =
            {
                stateIndicator,
                connectingIndicator,
                pingLabel,
                jobsLabel,
                filesLabel,
                refreshButton,
            },
        };
    });

    /// <summary>
    /// The trigger fires only when the bound value equals true, so the path must point to a boolean
    /// flag. For example, IsOnline being true applies the given value to the given property.
    /// </summary>
    static DataTrigger CreateTrigger(Type targetType, string path, BindableProperty property, object value) => new(targetType)
    {
        Binding = new Binding(path),
        Value = true,
        Setters = { new Setter { Property = property, Value = value } },
    };
}
