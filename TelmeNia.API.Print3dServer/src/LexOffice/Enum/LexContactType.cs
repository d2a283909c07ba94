namespace TelmeNia.API.LexOffice.Enum;

/// <summary>
/// Which contacts <see cref="LexOfficeClient.GetContactsAsync"/> asks for, by their role.
/// </summary>
public enum LexContactType
{
    /// <summary>Every contact, with or without a role.</summary>
    All,
    /// <summary>Contacts that are customers or vendors (or both).</summary>
    Both,
    customer,
    vendor,
}
