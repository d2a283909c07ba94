namespace TelmeNia.API.SevDesk
{
    /// <summary>
    /// The "objectName" a SevDesk answer gives each object; read by name from the JSON.
    /// </summary>
    public enum SevDeskObjectType
    {
        Contact,
        ContactAddress,
        CommunicationWay,
        Category,
        SevClient,
        StaticCountry,
        StaticIndustry,
    }
}
