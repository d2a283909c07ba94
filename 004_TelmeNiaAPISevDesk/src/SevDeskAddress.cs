/*
 * Holds one address record as bindable state: each marked field becomes a generated public
 * property, such as Street from street, that raises change notifications, and Json.NET fills those
 * properties from JSON keys it matches without regard to case.
 */
#region Using Directives

using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System;

#endregion
namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskAddress : ObservableObject
    {
        #region Properties
        /// <summary>
        /// Strings start empty, so an address whose JSON lacks a key reads back as empty rather
        /// than null.
        /// </summary>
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
        [ObservableProperty]
        string street = string.Empty;
        [ObservableProperty]
        string zip = string.Empty;
        [ObservableProperty]
        string city = string.Empty;
        [ObservableProperty]
        SevDeskValueObject staticCountry;
        [ObservableProperty]
        SevDeskValueObject category;
        [ObservableProperty]
        string name = string.Empty;
        [ObservableProperty]
        SevDeskValueObject sevClient;
        #endregion
    }
}
