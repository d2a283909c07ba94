/*
 * Holds a single string from the JSON "objects" field; it is empty until set and raises change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskStringResult : ObservableObject
    {
        [ObservableProperty]
        [property: JsonProperty("objects")]
        string result = string.Empty;
    }
}
