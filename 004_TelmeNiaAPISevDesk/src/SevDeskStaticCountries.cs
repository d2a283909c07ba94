/*
 * Deserializes the JSON "objects" array into an observable list of SevDeskCountry items, which
 * starts empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskStaticCountries : ObservableObject
    {
        [ObservableProperty]
        [property: JsonProperty("objects")]
        List<SevDeskCountry> countries = [];
    }
}
