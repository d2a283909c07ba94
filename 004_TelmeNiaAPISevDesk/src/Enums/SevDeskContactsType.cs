namespace TelmeNia.API.SevDesk
{
    /// <summary>
    /// The contact category SevDeskClient.GetContactsAsync asks for; the value is the category's id.
    /// </summary>
    public enum SevDeskContactsType
    {
        Customer = 3,
    }
}
