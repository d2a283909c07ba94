/*
 * Holds one country record as bindable state, with each marked field exposed as a generated
 * property that Json.NET fills from the matching JSON key.
 */
#region Using Directives

using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

#endregion

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskCountry : ObservableObject
    {
        #region Properties
        [ObservableProperty]
        string id = string.Empty;
        /// <summary>
        /// The JSON key objectName lands here and is exposed as the Type property.
        /// </summary>
        [ObservableProperty]
        [JsonProperty("objectName")]
        SevDeskObjectType type;
        [ObservableProperty]
        string code = string.Empty;
        [ObservableProperty]
        string name = string.Empty;
        [ObservableProperty]
        string nameEn = string.Empty;
        [ObservableProperty]
        string translationCode = string.Empty;
        [ObservableProperty]
        string locale = string.Empty;
        [ObservableProperty]
        string priority = string.Empty;
        #endregion
    }
}
