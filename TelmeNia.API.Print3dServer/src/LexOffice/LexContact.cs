namespace TelmeNia.API.LexOffice;

/// <summary>
/// A contact of the LexOffice accounting service: a company or a person with addresses, e-mail addresses
/// and phone numbers grouped by kind (e.g. "billing", "business").
/// </summary>
public class LexContact
{
    public Guid Id { get; set; }
    public LexContactCompany? Company { get; set; }
    public LexContactPerson? Person { get; set; }
    public Dictionary<string, List<LexContactAddress>>? Addresses { get; set; }
    public Dictionary<string, List<string>>? EmailAddresses { get; set; }
    public Dictionary<string, List<string>>? PhoneNumbers { get; set; }
    /// <summary>Free text; for a vendor it holds the debitor number the vendor gave us.</summary>
    public string Note { get; set; } = string.Empty;
}

public class LexContactCompany
{
    public string Name { get; set; } = string.Empty;
    public string VatRegistrationId { get; set; } = string.Empty;
}

public class LexContactPerson
{
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
}

public class LexContactAddress
{
    public string Street { get; set; } = string.Empty;
    public string Supplement { get; set; } = string.Empty;
    public string Zip { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public string CountryCode { get; set; } = string.Empty;
}

/// <summary>One page of a contact list.</summary>
public class LexContactPage
{
    public List<LexContact> Content { get; set; } = [];
    public bool Last { get; set; } = true;
}
