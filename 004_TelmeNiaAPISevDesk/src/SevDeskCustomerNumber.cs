/*
 * Reads a customer number string from the JSON "objects" field; it starts empty rather than null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskCustomerNumber : ObservableObject
    {
        [ObservableProperty]
        [property: JsonProperty("objects")]
        string number = string.Empty;
    }
}
