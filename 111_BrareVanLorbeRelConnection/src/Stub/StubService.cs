/*
 * Runs after application startup and, when IsConnectionFlowV2Enabled is set, exercises the
 * connection manager once. It sends a one-entry request, lets the flow run for fifteen seconds and
 * then disconnects. Any exception from these steps is logged rather than propagated out of
 * OnAfterStartup.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Connection.StateEmitter;
using BrareVan.LorbeRel.Connection.Contracts.Settings;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using System.Net;

namespace BrareVan.LorbeRel.Connection.Stub;

internal class StubService : IAfterStartup
{
    private readonly IConnectionManager _manager;
    private readonly ILogger _logger;
    /// <summary>
    /// IOptionsSnapshot supplies the option values for the scope this service is resolved in.
    /// </summary>
    private readonly IOptionsSnapshot<LorbeRelFeatureConfig> _featureConfig;

    public StubService(
        IConnectionManager manager,
        ILogger<StubService> logger,
        IOptionsSnapshot<LorbeRelFeatureConfig> featureConfig)
    {
        _manager = manager;
        _logger = logger;
        _featureConfig = featureConfig;
    }

    public async Task OnAfterStartup()
    {
        if (!_featureConfig.Value.IsConnectionFlowV2Enabled)
        {
            _logger.LogDebug("Connection flow V2 is disabled. Skipping demonstration.");
            return;
        }

        _logger.LogDebug("Demonstrating new connection flow");

        try
        {
            var testConnectionRequest = new ConnectionRequest
            {
                Sequence = new[]
                {
                    new ConnectionInfo
                    {
                        // Because this is the first Sequence entry, ConnectionManager uses
                        // IPAddress.Loopback as the OpenVpn server.
                        IPAddress = IPAddress.Loopback,
                        Port = 0,
                        Hostname = "node69.tunnel.example",
                    },
                },
                ConnectEndlessly = false,
            };

            await _manager.Handle(testConnectionRequest).ConfigureAwait(false);
            // If Handle throws, the delay and Disconnect are skipped. Handle has already shut down
            // a flow whose Start failed before the exception reaches the catch.
            await Task.Delay(TimeSpan.FromSeconds(15)).ConfigureAwait(false);
            await _manager.Disconnect().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred during connection flow demonstration");
        }
    }
}
