using System.ComponentModel;

namespace TelmeNia.API.REST.Interfaces;

/// <summary>
/// The connection state of a REST client that views bind to.
/// </summary>
public interface IRestApiClient : INotifyPropertyChanged
{
    bool IsOnline { get; }
    bool IsConnecting { get; }
    bool AuthenticationFailed { get; }
    long PingCounter { get; }
}
