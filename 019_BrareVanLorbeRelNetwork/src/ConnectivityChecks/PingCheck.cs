/*
 * Pings a configured server with a five-second timeout and maps the reply to a result. SendPing
 * turns any exception into null, and Run counts that as a failure, just like a reply whose status
 * is not Success. Whether the result counts toward the verdict comes from a separate config each
 * time AffectsVerdict is read, so it can change while the app runs.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Network.Contracts.Settings;
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

internal sealed class PingCheck : IConnectivityCheck
{
    private static readonly TimeSpan _pingTimeout = TimeSpan.FromSeconds(5);

    private readonly IOptionsMonitor<NetworkFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<NetworkConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILogger<PingCheck> _logger;

    public PingCheck(
        IOptionsMonitor<NetworkFeatureConfig> featureConfig,
        IOptionsMonitor<NetworkConnectionFeatureConfig> connectionFeatureConfig,
        ILogger<PingCheck> logger)
    {
        _featureConfig = featureConfig;
        _connectionFeatureConfig = connectionFeatureConfig;
        _logger = logger;
    }

    public ConnectivityCheckKind Kind => ConnectivityCheckKind.Ping;

    /// <summary>
    /// This is not cached, so a configuration change takes effect the next time it is read.
    /// </summary>
    public bool AffectsVerdict => _connectionFeatureConfig.CurrentValue.IsPingAffectingNoNetVerdict;

    public async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        var server = _featureConfig.CurrentValue.ServerForPingCheck;
        var pingReply = await SendPing(server, ct).ConfigureAwait(false);

        // A null reply makes the comparison false, so a ping that threw counts as a failure.
        var succeeded = pingReply?.Status == IPStatus.Success;
        // The null-forgiving operator holds because succeeded can only be true when pingReply is
        // not null. For example, a 23 ms reply adds "RTT: 23ms"; a failure adds nothing and leaves
        // the detail ending in ". ".
        var additionalResult = succeeded ? $"RTT: {pingReply!.RoundtripTime}ms" : string.Empty;

        return new ConnectivityCheckResult(succeeded, $"Ping for {server} is successful: {succeeded}. {additionalResult}");
    }

    private async Task<PingReply?> SendPing(string hostnameOrAddress, CancellationToken ct)
    {
        // The Ping is disposed only after the awaited send has completed.
        using var pingSender = new Ping();
        try
        {
            return await pingSender.SendPingAsync(hostnameOrAddress, _pingTimeout, cancellationToken: ct)
                .ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // Cancellation of ct also lands here and is reported as a failed ping.
            _logger.LogWarning("Ping to {HostnameOrAddress} failed with exception: {Exception}",
                hostnameOrAddress, exception);
            return null;
        }
    }
}
