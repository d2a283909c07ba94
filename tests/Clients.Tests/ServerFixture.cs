/*
 * Starts the local API server with the shipped data.json on a free loopback port for the test
 * collection, and keeps a second address where nothing listens. The server is built in
 * InitializeAsync and disposed after the collection's last test.
 */
using System.Net;
using System.Net.Sockets;
using ApiServer;
using Microsoft.AspNetCore.Builder;

namespace Clients.Tests;

/// <summary>The stand-in server with the shipped data.json on a free loopback port, and a port where nothing answers.</summary>
public sealed class ServerFixture : IAsyncLifetime
{
    WebApplication? app;
    public string Address { get; } = $"http://127.0.0.1:{FreePort()}";
    public string DeadAddress { get; } = $"http://127.0.0.1:{FreePort()}";

    /// <summary>
    /// Port 0 makes the OS pick a free port; the listener is stopped at once, so the port is free
    /// again but not held.
    /// </summary>
    static int FreePort()
    {
        TcpListener listener = new(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public async Task InitializeAsync()
    {
        app = StandInServer.Build(new Uri(Address).Port, Path.Combine(AppContext.BaseDirectory, "data.json"));
        await app.StartAsync();
    }

    public async Task DisposeAsync()
    {
        if (app is not null) await app.DisposeAsync();
    }
}

[CollectionDefinition(Name)]
public class ServerCollection : ICollectionFixture<ServerFixture>
{
    public const string Name = "stand-in server";
}
