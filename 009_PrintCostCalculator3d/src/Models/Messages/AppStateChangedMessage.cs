/*
 * Messenger message carrying the new AppState in its Value, for recipients tracking application
 * state.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using TelmeNia.Shared.Enums;

namespace PrintCostCalculator3d.Models.Messages
{
    public class AppStateChangedMessage : ValueChangedMessage<AppState>
    {
        public AppStateChangedMessage(AppState state) : base(state)
        {
        }
    }
}
