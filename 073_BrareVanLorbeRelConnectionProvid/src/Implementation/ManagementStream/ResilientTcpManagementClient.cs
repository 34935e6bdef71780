/*
 * Retries the inner stream's Connect on SocketException, up to 13 attempts with a 400 ms pause
 * after each failure. Writes, reads and disconnects are forwarded unchanged.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.ManagementStream;

/// <summary>
/// Decorator of a <see cref="IManagementStream"/> implementation to add resiliency to the connection initialization.
/// </summary>
/// <param name="managementStream">A <see cref="IManagementStream"/> instance, which will be used by <see cref="ResilientTcpManagementClient"/>.</param>
/// <param name="logger">A <see cref="ILogger"/> instance for logging.</param>
internal sealed class ResilientTcpManagementClient(IManagementStream managementStream, ILogger<ResilientTcpManagementClient> logger) : IManagementStream
{
    private const int NumberOfConnectionRetries = 13;
    private readonly ILogger _logger = logger;
    private readonly IManagementStream _managementStream = managementStream;

    public async Task Connect(IPEndPoint managementEndpoint)
    {
        SocketException? exception = null;

        // A failed attempt blocks the calling thread for 400 ms, the last attempt included, so a
        // connect that fails every time waits 13 × 400 = 5200 ms in total. Exceptions other than
        // SocketException are not caught and leave the loop at once.
        for (var i = 0; i < NumberOfConnectionRetries; i++)
        {
            try
            {
                await _managementStream.Connect(managementEndpoint).ConfigureAwait(false);
            }
            catch (SocketException ex)
            {
                exception = ex;
                _logger.LogWarning(ex, "Failed to connect to management interface. Retrying after 400 ms.");
                Thread.Sleep(400);
                continue;
            }

            return;
        }

        // Reached only after every attempt failed; the last SocketException goes to the caller.
        if (exception != null)
        {
            throw exception;
        }
    }

    public Task WriteLine(string message) => _managementStream.WriteLine(message);

    public Task<string> ReadLine(CancellationToken cancellationToken) => _managementStream.ReadLine(cancellationToken);

    public void Disconnect() => _managementStream.Disconnect();
}
