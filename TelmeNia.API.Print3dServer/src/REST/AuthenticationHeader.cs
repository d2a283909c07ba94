using TelmeNia.API.REST.Enums;

namespace TelmeNia.API.REST;

/// <summary>
/// A token sent with every request of a <see cref="RestApiClient"/>, e.g. "Bearer abc" as the Authorization header.
/// </summary>
public class AuthenticationHeader
{
    public AuthenticationHeaderTarget Target { get; set; } = AuthenticationHeaderTarget.Header;
    public string Token { get; set; } = string.Empty;
}
