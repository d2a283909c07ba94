/*
 * Carries one settings change: the user credential, the setting's key, and its value paired with
 * its type; ToString serializes the whole object with Newtonsoft.Json.
 */
using TelmeNia.Print3d.SQLite;
using Firebase.Auth;
using Newtonsoft.Json;

namespace PrintCostCalculator3d.Models.Firebase;

public class UserDataChangedEventArgs : EventArgs
{
    #region Properties
    public UserCredential User { get; set; }

    public string SettingsKey { get; set; } = string.Empty;
    public Tuple<object, Type> ChangedSetting { get; set; }

    #endregion

    #region Methods
    public override string ToString()
        => JsonConvert.SerializeObject(this);
    #endregion
}
