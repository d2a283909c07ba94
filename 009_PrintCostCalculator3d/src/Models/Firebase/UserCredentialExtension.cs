/*
 * Extension methods that save and load a settings dictionary at users/{uid}/{child} in a Firebase
 * Realtime Database. Both methods catch any exception and pass it to the event logger instead of
 * rethrowing it.
 */
using TelmeNia.Shared.Core.Utilities;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Database.Query;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.Models.Firebase;

public static class UserCredentialExtension
{
    public static async Task SaveUserSettingsAsync(this UserCredential user, FirebaseClient client, Dictionary<string, Tuple<object, Type>> settings, string child = "settings")
    {
        try
        {
            var userElement = client.Child("users")
                .Child(user.User.Uid)
                .Child(child);
            // PutAsync overwrites whatever is stored at that node with the dictionary.
            await userElement.PutAsync(settings);
        }
        catch (Exception exc)
        {
            // The logging task is discarded unawaited, so a failed save is not reported to the
            // caller.
            _ = EventManager.Instance.LogError(exc);
        }
    }
    /// <summary>
    /// Uses the same default child as the save method, so default calls read back what was written.
    /// </summary>
    public static async Task<Dictionary<string, Tuple<object, Type>>> GetAppSettingsAsync(this UserCredential user, FirebaseClient client, string child = "settings")
    {
        var result = new Dictionary<string, Tuple<object, Type>>();
        try
        {
            var userElement = client.Child("users")
                                .Child(user.User.Uid)
                                .Child(child);
            var json = await userElement.OnceAsJsonAsync();
            // A null deserialization result becomes an empty dictionary; if an exception occurs,
            // the empty dictionary created first is returned instead.
            result = JsonConvertHelper.ToObject<Dictionary<string, Tuple<object, Type>>>(json) ?? [];
        }
        catch (Exception exc)
        {
            _ = EventManager.Instance.LogError(exc);
        }
        return result;
    }
}
