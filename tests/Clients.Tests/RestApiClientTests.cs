/*
 * Checks RestApiClient's static helpers: only absolute http or https addresses count as valid, and
 * timeouts up to 100 are read as seconds and larger ones as milliseconds, with 0 falling back to
 * the given default.
 */
using TelmeNia.API.REST;

namespace Clients.Tests;

public class RestApiClientTests
{
    [Theory]
    [InlineData("http://127.0.0.1:7125", true)]
    [InlineData("https://printer.local/moonraker", true)]
    [InlineData("ftp://127.0.0.1", false)]
    [InlineData("127.0.0.1:7125", false)]
    [InlineData("/api", false)]
    [InlineData("", false)]
    public void IsUriValid_TakesAbsoluteHttpAddressesOnly(string uri, bool valid) => Assert.Equal(valid, RestApiClient.IsUriValid(uri));

    [Theory]
    [InlineData(10, 10_000)]
    [InlineData(2500, 2_500)]
    [InlineData(0, 7_000)]
    public void Timeouts_UpTo100AreSecondsLargerAreMilliseconds(int timeout, double milliseconds) =>
        Assert.Equal(milliseconds, RestApiClient.ToTimeout(timeout, 7_000).TotalMilliseconds);
}
