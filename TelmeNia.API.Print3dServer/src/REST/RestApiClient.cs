using CommunityToolkit.Mvvm.ComponentModel;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using TelmeNia.API.REST.Enums;
using TelmeNia.API.REST.Interfaces;

namespace TelmeNia.API.REST;

/// <summary>
/// Base of the maker's HTTP API clients: a base address (<see cref="ApiTargetPath"/>), authentication headers,
/// an online check and JSON GET requests. Failures do not throw: they set the state properties and raise
/// <see cref="Error"/> with an <see cref="ErrorEventArgs"/>.
/// </summary>
public partial class RestApiClient : ObservableObject, IRestApiClient
{
    #region Statics
    /// <summary>One connection pool for all clients; each request carries its own timeout.</summary>
    protected static readonly HttpClient Http = new() { Timeout = Timeout.InfiniteTimeSpan };
    protected static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    /// <summary>True for an absolute http(s) address with a host.</summary>
    public static bool IsUriValid(string uri) =>
        Uri.TryCreate(uri, UriKind.Absolute, out Uri? result) && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps) && result.Host.Length > 0;

    /// <summary>
    /// Callers pass 10 to some clients and 10000 or 2500 to others: values up to 100 are read as seconds,
    /// larger ones as milliseconds; 0 or less falls back to <paramref name="fallback"/> milliseconds.
    /// </summary>
    public static TimeSpan ToTimeout(int timeout, int fallback) =>
        timeout <= 0 ? TimeSpan.FromMilliseconds(fallback) : timeout <= 100 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromMilliseconds(timeout);
    #endregion

    #region Properties
    [ObservableProperty] Guid id = Guid.NewGuid();
    [ObservableProperty] string serverName = string.Empty;
    /// <summary>The base address; routes are appended to it.</summary>
    [ObservableProperty] string apiTargetPath = string.Empty;
    [ObservableProperty] string apiKey = string.Empty;
    /// <summary>Route of the cheap request that <see cref="CheckOnlineAsync"/> sends.</summary>
    [ObservableProperty][property: JsonIgnore] string checkOnlineTargetUri = "ping";
    /// <summary>Milliseconds a request may take when the caller gives no timeout.</summary>
    [ObservableProperty][property: JsonIgnore] int defaultTimeout = 10000;

    [ObservableProperty][property: JsonIgnore] bool isOnline;
    [ObservableProperty][property: JsonIgnore] bool isConnecting;
    [ObservableProperty][property: JsonIgnore] bool authenticationFailed;
    /// <summary>Counts the answered online checks.</summary>
    [ObservableProperty][property: JsonIgnore] long pingCounter;

    /// <summary>Tokens sent with every request, by header (or query parameter) name.</summary>
    [JsonIgnore] public Dictionary<string, AuthenticationHeader> AuthHeaders { get; } = [];
    #endregion

    public event EventHandler? Error;

    #region Methods
    public void SetAccessToken(string headerName, AuthenticationHeader header) => AuthHeaders[headerName] = header;

    protected void OnError(Exception exception) => Error?.Invoke(this, new ErrorEventArgs(exception));

    /// <summary>Adds the credentials to a request; the base sends the <see cref="AuthHeaders"/> meant for headers.</summary>
    protected virtual void Authenticate(HttpRequestMessage request)
    {
        foreach ((string name, AuthenticationHeader header) in AuthHeaders)
            if (header.Target == AuthenticationHeaderTarget.Header)
                request.Headers.TryAddWithoutValidation(name, header.Token);
    }

    /// <summary>The base address joined with a route and query; URL-segment tokens are added to the query.</summary>
    protected Uri BuildUri(string route, string? query = null)
    {
        List<string> parts = string.IsNullOrEmpty(query) ? [] : [query];
        foreach ((string name, AuthenticationHeader header) in AuthHeaders)
            if (header.Target == AuthenticationHeaderTarget.UrlSegment)
                parts.Add($"{Uri.EscapeDataString(name)}={Uri.EscapeDataString(header.Token)}");
        string uri = $"{ApiTargetPath.TrimEnd('/')}/{route.TrimStart('/')}";
        return new(parts.Count > 0 ? $"{uri}?{string.Join('&', parts)}" : uri);
    }

    /// <summary>
    /// Sends a GET and returns the response, or null when no answer came (refused, timed out, bad address),
    /// which also sets <see cref="IsOnline"/> false. A 401/403 answer sets <see cref="AuthenticationFailed"/>.
    /// </summary>
    protected async Task<HttpResponseMessage?> SendAsync(string route, string? query = null, int timeout = 0, bool reportError = true, CancellationToken token = default)
    {
        using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(token);
        cts.CancelAfter(ToTimeout(timeout, DefaultTimeout));
        try
        {
            using HttpRequestMessage request = new(HttpMethod.Get, BuildUri(route, query));
            Authenticate(request);
            HttpResponseMessage response = await Http.SendAsync(request, cts.Token).ConfigureAwait(false);
            AuthenticationFailed = response.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden;
            return response;
        }
        catch (Exception exc) when (exc is HttpRequestException or OperationCanceledException or UriFormatException)
        {
            IsOnline = false;
            if (reportError && !token.IsCancellationRequested) OnError(exc);
            return null;
        }
    }

    /// <summary>GETs a route and returns the body, or null (after raising <see cref="Error"/>) when it is not a success.</summary>
    protected async Task<string?> GetStringAsync(string route, string? query = null, int timeout = 0, CancellationToken token = default)
    {
        using HttpResponseMessage? response = await SendAsync(route, query, timeout, true, token).ConfigureAwait(false);
        if (response is null) return null;
        string body = await response.Content.ReadAsStringAsync(CancellationToken.None).ConfigureAwait(false);
        if (response.IsSuccessStatusCode) return body;
        OnError(new HttpRequestException($"GET {route}: {(int)response.StatusCode} {body}", null, response.StatusCode));
        return null;
    }

    /// <summary>GETs a route and reads its JSON body (camelCase) as <typeparamref name="T"/>; default on any failure.</summary>
    protected async Task<T?> GetAsync<T>(string route, string? query = null, int timeout = 0, CancellationToken token = default)
    {
        string? body = await GetStringAsync(route, query, timeout, token).ConfigureAwait(false);
        if (body is null) return default;
        try
        {
            return JsonSerializer.Deserialize<T>(body, JsonOptions);
        }
        catch (JsonException exc)
        {
            OnError(exc);
            return default;
        }
    }

    /// <summary>
    /// Sends the request of <see cref="CheckOnlineTargetUri"/>. Any answer below 500 counts as online (a refused
    /// key as well, which sets <see cref="AuthenticationFailed"/>); no answer within the timeout counts as offline.
    /// </summary>
    public async Task CheckOnlineAsync(int timeout = 0)
    {
        IsConnecting = true;
        using HttpResponseMessage? response = await SendAsync(CheckOnlineTargetUri, null, timeout, false).ConfigureAwait(false);
        IsOnline = response is not null && (int)response.StatusCode < 500;
        if (IsOnline) PingCounter++;
        IsConnecting = false;
    }
    #endregion
}
