/*
 * Pairs a numeric id, which is zero by default, with an object type, and both raise change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskValueObject : ObservableObject
    {
        [ObservableProperty]
        long id = default;

        [ObservableProperty]
        SevDeskObjectType objectName;
    }
}
