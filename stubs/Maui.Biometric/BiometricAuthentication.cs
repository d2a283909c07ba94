// Stands in for Maui.Biometric: no biometric sensor is available here, so nobody can be authenticated by one.
namespace Maui.Biometric;

public enum Authenticator { Biometric }

public enum AuthenticationAvailability { Available, NotAvailable }

public record AuthenticationRequest(string Title, string Reason);

public record AuthenticationResult(bool IsSuccessful, string? ErrorMessage);

public record AvailabilityResult(AuthenticationAvailability Availability);

public class BiometricAuthentication
{
    public static BiometricAuthentication Current { get; } = new();

    public Task<AvailabilityResult> CheckAvailabilityAsync(Authenticator authenticator) =>
        Task.FromResult(new AvailabilityResult(AuthenticationAvailability.NotAvailable));

    public Task<AuthenticationResult> AuthenticateAsync(AuthenticationRequest request) =>
        Task.FromResult(new AuthenticationResult(false, "No biometric sensor is available."));
}
