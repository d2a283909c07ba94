/*
 * Messenger message carrying a shell route string in its Value.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace PrintCostCalculator3d.Models.Messages
{
    public class ShellRouteChangedMessage : ValueChangedMessage<string>
    {
        public ShellRouteChangedMessage(string route) : base(route)
        {
        }
    }
}
