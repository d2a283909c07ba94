/*
 * Holds one communication record for a contact as bindable state; each marked field becomes a
 * public property that raises change notifications, and Json.NET sets those properties from
 * matching JSON keys.
 */
#region Using Directives

using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System;

#endregion

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskCommunicationWay : ObservableObject
    {
        #region Properties
        [ObservableProperty]
        string id = string.Empty;
        [ObservableProperty]
        SevDeskObjectType objectName;
        [ObservableProperty]
        object additionalInformation;
        [ObservableProperty]
        DateTimeOffset create;
        [ObservableProperty]
        DateTimeOffset update;
        [ObservableProperty]
        SevDeskValueObject contact;
        /// <summary>
        /// Type, value and main arrive as plain strings and start empty; nothing here checks or
        /// converts them.
        /// </summary>
        [ObservableProperty]
        string type = string.Empty;
        [ObservableProperty]
        string value = string.Empty;
        [ObservableProperty]
        string main = string.Empty;
        [ObservableProperty]
        SevDeskValueObject key;
        [ObservableProperty]
        SevDeskValueObject sevClient;
        #endregion
    }
}
