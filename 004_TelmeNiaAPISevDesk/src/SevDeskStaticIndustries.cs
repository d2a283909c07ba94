/*
 * Collects the industry entries from the JSON "objects" array into an observable list that starts
 * empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskStaticIndustries : ObservableObject
    {
        [ObservableProperty]
        [property: JsonProperty("objects")]
        List<SevDeskIndustry> industries = [];
    }
}
