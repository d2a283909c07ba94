/*
 * Messenger message that relays MAUI connectivity change event arguments, so recipients read
 * network access and connection profiles from Value.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.Maui.Networking;

namespace PrintCostCalculator3d.Models.Messages
{
    public class ConnectivityChangedMessage : ValueChangedMessage<ConnectivityChangedEventArgs>
    {
        public ConnectivityChangedMessage(ConnectivityChangedEventArgs connectionState) : base(connectionState)
        {
        }
    }
}
