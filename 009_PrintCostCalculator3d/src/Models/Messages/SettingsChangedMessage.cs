/*
 * Messenger message carrying a SettingsApp instance in its Value, so recipients can react to
 * settings updates.
 */
using PrintCostCalculator3d.Models.Settings;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace PrintCostCalculator3d.Models.Messages
{
    public class SettingsChangedMessage : ValueChangedMessage<SettingsApp>
    {
        public SettingsChangedMessage(SettingsApp settings) : base(settings)
        {
        }
    }
}
