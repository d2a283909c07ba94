/*
 * Wraps address records for JSON; because the attribute sits on the field, Json.NET reads the
 * "objects" array straight into it.
 */
#region Using Directives

using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;

#endregion

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskAddresses : ObservableObject
    {
        #region Properties
        [ObservableProperty]
        [JsonProperty("objects")]
        List<SevDeskAddress> addresses = new();
        #endregion
    }
}
