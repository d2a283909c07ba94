/*
 * Messenger message carrying the new demo-mode flag as a bool in its Value.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace PrintCostCalculator3d.Models.Messages
{
    public class DemoModeChangedMessage : ValueChangedMessage<bool>
    {
        public DemoModeChangedMessage(bool demoModeState) : base(demoModeState)
        {
        }
    }
}
