/*
 * Runs the LexOffice and SevDesk REST clients against the local test server from ServerFixture:
 * Address answers and DeadAddress does not. Each test points a client at one path on it, through
 * the static BaseUri or the per-client ApiTargetPath. The tests check parsed contact fields,
 * paging and request limits, and optional embeds. They also check that a refused token or an
 * unreachable server gives an empty list instead of an exception.
 */
using System.Security;
using TelmeNia.API.LexOffice;
using TelmeNia.API.LexOffice.Enum;
using TelmeNia.API.REST;
using TelmeNia.API.REST.Enums;
using TelmeNia.API.SevDesk;

namespace Clients.Tests;

[Collection(ServerCollection.Name)]
public class AccountingClientTests(ServerFixture server)
{
    /// <summary>
    /// SevDeskClient.SetAccessToken takes a SecureString, so the plain token is copied into one
    /// character by character.
    /// </summary>
    static SecureString Secure(string text)
    {
        SecureString secure = new();
        foreach (char c in text) secure.AppendChar(c);
        return secure;
    }

    [Fact]
    public async Task LexOffice_StartupSync_ReadsCustomersAndVendors()
    {
        // BaseUri is static, so each LexOffice test sets it before creating or using a client.
        LexOfficeClient.BaseUri = $"{server.Address}/lexoffice/v1";
        LexOfficeClient.Instance.SetAccessToken("Authorization", new AuthenticationHeader() { Target = AuthenticationHeaderTarget.Header, Token = "Bearer lex-token" });
        await LexOfficeClient.Instance.CheckOnlineAsync(10);
        Assert.True(LexOfficeClient.Instance.IsOnline);

        List<LexContact> both = await LexOfficeClient.Instance.GetContactsAsync(LexContactType.Both, 0, 25);
        // The second contact has no Company, so its name reads null. It is a person, checked
        // below.
        Assert.Equal(["Muster Werkstatt GmbH", null, "Filament Supplies AG", "Maker Space e.V."], both.Select(c => c.Company?.Name));
        LexContact first = both[0];
        Assert.Equal(("DE123456789", "Berlin", "DE"), (first.Company!.VatRegistrationId, first.Addresses!["billing"][0].City, first.Addresses["billing"][0].CountryCode));
        Assert.Equal("info@muster-werkstatt.example", first.EmailAddresses!["business"][0]);
        Assert.Equal(("Erika", "Mustermann"), (both[1].Person!.FirstName, both[1].Person!.LastName));
    }

    /// <summary>
    /// Pages hold two contacts. A maxPages of -1 reads every page (3 customers, 2 vendors, 5 in
    /// all). A maxPages of 2 stops after two pages of two, which gives 4.
    /// </summary>
    [Theory]
    [InlineData(LexContactType.customer, -1, 3)]
    [InlineData(LexContactType.vendor, -1, 2)]
    [InlineData(LexContactType.All, -1, 5)]
    [InlineData(LexContactType.All, 2, 4)]
    public async Task LexOffice_ReadsAllPagesOfARole(LexContactType type, int maxPages, int expected)
    {
        LexOfficeClient.BaseUri = $"{server.Address}/lexoffice/v1";
        LexOfficeClient client = new("lex-token");
        List<LexContact> contacts = await client.GetContactsAsync(type, 0, 2, maxPages, 1);
        Assert.Equal(expected, contacts.Count);
        // Distinct ids show no contact was read twice across pages.
        Assert.Equal(contacts.Count, contacts.Select(c => c.Id).Distinct().Count());
        if (type == LexContactType.vendor) Assert.Equal("D-40211", contacts[0].Note);
    }

    [Fact]
    public async Task LexOffice_WrongTokenOrNoServer_GivesNoContacts()
    {
        LexOfficeClient.BaseUri = $"{server.Address}/lexoffice/v1";
        LexOfficeClient refused = new("wrong");
        List<EventArgs> errors = [];
        refused.Error += (_, e) => errors.Add(e);
        await refused.CheckOnlineAsync(10);
        // With a wrong token the server still answers, so the client is online but
        // AuthenticationFailed is set. Exactly one Error event is raised over the check and the
        // read.
        Assert.True(refused.IsOnline && refused.AuthenticationFailed);
        Assert.Empty(await refused.GetContactsAsync(LexContactType.customer));
        Assert.Single(errors);

        // An unreachable server leaves IsOnline false.
        LexOfficeClient.BaseUri = $"{server.DeadAddress}/lexoffice/v1";
        LexOfficeClient offline = new("lex-token");
        await offline.CheckOnlineAsync(10);
        Assert.False(offline.IsOnline);
        Assert.Empty(await offline.GetContactsAsync(LexContactType.customer));
    }

    [Fact]
    public async Task SevDesk_CustomerSync_ReadsCustomersWithAddresses()
    {
        SevDeskClient.BaseUri = $"{server.Address}/sevdesk/v1";
        SevDeskClient.Instance.SetAccessToken(Secure("sev-token"));
        // This test uses the static Instance, which keeps the token set here.
        await SevDeskClient.Instance.CheckOnlineAsync(10000);
        Assert.True(SevDeskClient.Instance.IsOnline);

        List<SevDeskContact> contacts = await SevDeskClient.Instance.GetContactsAsync(SevDeskContactsType.Customer, ["addresses"], 0, 100, 20);
        Assert.Equal(["901", "902"], contacts.Select(c => c.Id));
        Assert.Equal(("Druckerei Nord GmbH", "DE111222333"), (contacts[0].Name, contacts[0].VatNumber));
        Assert.Equal(("Jonas", "Weber"), (contacts[1].Surename, contacts[1].Familyname));
        SevDeskAddress address = Assert.Single(contacts[0].Addresses);
        // Each contact's addresses come in only because "addresses" is requested as an embed.
        Assert.Equal(("Hafenweg 12", "20457", "Hamburg", 1L), (address.Street, address.Zip, address.City, address.StaticCountry.Id));
    }

    /// <summary>
    /// Pages of one customer. With maxRequests -1 both customers are read, without addresses as
    /// none is embedded. With 1 request only the first comes back, with its one address.
    /// </summary>
    [Theory]
    [InlineData(new string[0], 1, -1, 2, 0)]
    [InlineData(new[] { "addresses" }, 1, 1, 1, 1)]
    public async Task SevDesk_PagesByOffsetAndEmbedsOnlyWhatIsAsked(string[] embed, int limit, int maxRequests, int expected, int addresses)
    {
        // ApiTargetPath is set per client, so these tests leave the static BaseUri and Instance
        // untouched.
        SevDeskClient client = new() { ApiTargetPath = $"{server.Address}/sevdesk/v1" };
        client.SetAccessToken(Secure("sev-token"));
        List<SevDeskContact> contacts = await client.GetContactsAsync(SevDeskContactsType.Customer, embed, 0, limit, maxRequests);
        Assert.Equal(expected, contacts.Count);
        Assert.Equal(addresses, contacts[0].Addresses.Count);
    }

    [Fact]
    public async Task SevDesk_WrongTokenOrNoServer_GivesNoContacts()
    {
        SevDeskClient refused = new() { ApiTargetPath = $"{server.Address}/sevdesk/v1" };
        refused.SetAccessToken(Secure("wrong"));
        await refused.CheckOnlineAsync(10000);
        // A refused token is seen by the online check, and the read that follows gives no
        // contacts.
        Assert.True(refused.AuthenticationFailed);
        Assert.Empty(await refused.GetContactsAsync(SevDeskContactsType.Customer, ["addresses"], 0, 100, 20));

        SevDeskClient offline = new() { ApiTargetPath = $"{server.DeadAddress}/sevdesk/v1" };
        offline.SetAccessToken(Secure("sev-token"));
        await offline.CheckOnlineAsync(10000);
        Assert.False(offline.IsOnline);
        Assert.Empty(await offline.GetContactsAsync(SevDeskContactsType.Customer, ["addresses"], 0, 100, 20));
    }
}
