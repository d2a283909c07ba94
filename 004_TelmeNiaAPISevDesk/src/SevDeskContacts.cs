/*
 * Deserializes the JSON "objects" array into an observable list of SevDeskContact items.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskContacts : ObservableObject
    {
        /// <summary>
        /// A null "objects" value is ignored during deserialization, so Contacts keeps its initial
        /// empty list instead of becoming null.
        /// </summary>
        [ObservableProperty]
        [property: JsonProperty("objects", NullValueHandling = NullValueHandling.Ignore)]
        List<SevDeskContact> contacts = [];
    }
}
