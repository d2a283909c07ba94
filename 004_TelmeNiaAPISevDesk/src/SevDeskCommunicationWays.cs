/*
 * Wraps communication records for JSON; the generated Objects property matches an "objects" key by
 * name, needing no attribute.
 */
#region Using Directives

using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;

#endregion

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskCommunicationWays : ObservableObject
    {
        #region Properites
        [ObservableProperty]
        List<SevDeskCommunicationWay> objects = new();
        #endregion
    }
}
