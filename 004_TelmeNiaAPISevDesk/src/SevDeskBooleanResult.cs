/*
 * Holds a boolean read from the JSON "objects" field and raises change notifications when it is
 * set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskBooleanResult : ObservableObject
    {
        [ObservableProperty]
        [property: JsonProperty("objects")]
        bool result;
    }
}
