namespace TelmeNia.API.REST.Enums;

/// <summary>
/// Where an <see cref="AuthenticationHeader"/> goes in a request.
/// </summary>
public enum AuthenticationHeaderTarget
{
    /// <summary>As a request header named by its key.</summary>
    Header,
    /// <summary>As a query parameter named by its key.</summary>
    UrlSegment,
}
