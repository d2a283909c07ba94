/*
 * Deserializes sevDesk contact JSON with Newtonsoft into the API's model types. It checks that
 * `objectName` strings become `SevDeskObjectType` values at every nesting level, and that a null
 * `objects` array leaves an empty list.
 */
using Newtonsoft.Json;
using TelmeNia.API.SevDesk;

namespace PrintCostCalculator3d.Tests.SevDesk;

public class SevDeskModelTests
{
    [Fact]
    public void ContactListReadsObjectsAndObjectNames()
    {
        string json = """
        {"objects":[{"id":"7","objectName":"Contact","name":"Acme","addresses":[
          {"id":"3","objectName":"ContactAddress","street":"Main 1","zip":"10115","city":"Berlin",
           "staticCountry":{"id":1,"objectName":"StaticCountry"}}]}]}
        """;
        SevDeskContacts? contacts = JsonConvert.DeserializeObject<SevDeskContacts>(json);

        SevDeskContact contact = Assert.Single(contacts!.Contacts);
        // The contact's "objectName" is read into `Type`, while on addresses and countries it is
        // read into `ObjectName`.
        Assert.Equal(SevDeskObjectType.Contact, contact.Type);
        Assert.Equal("Acme", contact.Name);
        SevDeskAddress address = Assert.Single(contact.Addresses);
        Assert.Equal(SevDeskObjectType.ContactAddress, address.ObjectName);
        Assert.Equal("Berlin", address.City);
        Assert.Equal(SevDeskObjectType.StaticCountry, address.StaticCountry.ObjectName);
    }

    [Fact]
    public void NullObjectsKeepTheEmptyList()
    {
        SevDeskContacts? contacts = JsonConvert.DeserializeObject<SevDeskContacts>("""{"objects":null}""");
        // JSON null for "objects" does not replace the list, so callers can enumerate it without a
        // null check.
        Assert.NotNull(contacts!.Contacts);
        Assert.Empty(contacts.Contacts);
    }
}
