/*
 * Messenger message carrying a Firebase UserCredential in its Value for recipients tracking the
 * user.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using Firebase.Auth;

namespace PrintCostCalculator3d.Models.Messages
{
    public class UserChangedMessage : ValueChangedMessage<UserCredential>
    {
        public UserChangedMessage(UserCredential user) : base(user)
        {
        }
    }
}
