using TelmeNia.API.LexOffice.Enum;
using TelmeNia.API.REST;
using TelmeNia.API.REST.Enums;

namespace TelmeNia.API.LexOffice;

/// <summary>
/// Client of the LexOffice accounting service: reads its contacts page by page with a bearer token.
/// Routes below <see cref="BaseUri"/>: <c>ping</c> and <c>contacts?role=...&amp;page=&amp;size=</c>.
/// </summary>
public class LexOfficeClient : RestApiClient
{
    #region Statics
    /// <summary>Stored with imported customers as the service they came from.</summary>
    public const string HandlerName = "LexOffice";
    /// <summary>The service's page where a user makes an API key.</summary>
    public const string HandlerLicenseUri = "https://app.lexoffice.de/settings/#/public-api";

    static string baseUri = Environment.GetEnvironmentVariable("TELMENIA_LEXOFFICE_BASEURL") is { Length: > 0 } value ? value : "http://127.0.0.1:8765/lexoffice/v1";
    /// <summary>The service address: the environment variable TELMENIA_LEXOFFICE_BASEURL, else the stand-in server's default on this machine.</summary>
    public static string BaseUri
    {
        get => baseUri;
        set
        {
            baseUri = value;
            if (instance is not null) instance.ApiTargetPath = value;
        }
    }

    static LexOfficeClient? instance;
    public static LexOfficeClient Instance => instance ??= new();
    #endregion

    public LexOfficeClient()
    {
        ApiTargetPath = BaseUri;
        ServerName = HandlerName;
    }

    /// <summary>A client that sends <paramref name="accessToken"/> as bearer token.</summary>
    public LexOfficeClient(string accessToken) : this() =>
        SetAccessToken("Authorization", new AuthenticationHeader() { Target = AuthenticationHeaderTarget.Header, Token = $"Bearer {accessToken}" });

    /// <summary>
    /// Reads the contacts of a role from <paramref name="page"/> on, <paramref name="pageSize"/> a page, until the last
    /// page or <paramref name="maxPages"/> pages (-1: no limit), waiting <paramref name="cooldown"/> ms between pages.
    /// A failed page ends the list (the failure is raised as <see cref="RestApiClient.Error"/>).
    /// </summary>
    public async Task<List<LexContact>> GetContactsAsync(LexContactType type, int page = 0, int pageSize = 25, int maxPages = -1, int cooldown = 0)
    {
        string role = type switch
        {
            LexContactType.customer => "role=customer&",
            LexContactType.vendor => "role=vendor&",
            LexContactType.Both => "role=customer,vendor&",
            _ => string.Empty,
        };
        List<LexContact> contacts = [];
        for (int read = 0; maxPages < 0 || read < maxPages; read++, page++)
        {
            if (read > 0 && cooldown > 0) await Task.Delay(cooldown).ConfigureAwait(false);
            if (await GetAsync<LexContactPage>("contacts", $"{role}page={page}&size={pageSize}").ConfigureAwait(false) is not LexContactPage result) break;
            contacts.AddRange(result.Content);
            if (result.Last || result.Content.Count == 0) break;
        }
        return contacts;
    }
}
