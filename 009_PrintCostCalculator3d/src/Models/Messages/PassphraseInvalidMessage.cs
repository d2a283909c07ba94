/*
 * Messenger message whose Value is the string passed in as key.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace PrintCostCalculator3d.Models.Messages
{
    public class PassphraseInvalidMessage : ValueChangedMessage<string>
    {
        public PassphraseInvalidMessage(string key) : base(key)
        {

        }
    }
}
