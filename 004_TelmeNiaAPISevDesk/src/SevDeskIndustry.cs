/*
 * Describes one industry entry through observable properties; without JsonProperty attributes,
 * JSON keys map to the generated property names.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskIndustry : ObservableObject
    {
        [ObservableProperty]
        string id = string.Empty;

        [ObservableProperty]
        SevDeskObjectType objectName;

        /// <summary>
        /// This field starts as null, unlike the string fields, which start empty.
        /// </summary>
        [ObservableProperty]
        object additionalInformation;

        [ObservableProperty]
        string name = string.Empty;

        [ObservableProperty]
        string translationCode = string.Empty;
    }
}
