/*
 * Keeps reconnect attempts on the rotator's current CalroRio transport and varies only the server.
 * An auto-connect variant differs only in its rotation cap and in the strategy value it accepts.
 * Both classes read their cap from the options monitor's CurrentValue on every access, so a config
 * reload applies without rebuilding the strategy. The repository and rotator are handed to the
 * base class. The rotator is also kept here so the protocol methods can read CurrentTransport.
 * SupportsStrategy ties each class to exactly one ConnectionRetryStrategy value.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

/// <summary>
/// Retry strategy that never changes protocol. It only rotates servers, always on the rotator's
/// current CalroRio transport.
/// </summary>
internal class CalroRioObfuscatedRetryStrategy : BaseRetryProtocolStrategy
{
    /// <summary>
    /// Held here as well as in the base so GetNextProtocolInRetryFlow and GetRetrySequence can read
    /// CurrentTransport directly.
    /// </summary>
    private readonly ICalroRioTransportRotator _calroRioTransportRotator;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public CalroRioObfuscatedRetryStrategy(
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILastPickedServersRepository lastPickedServersRepository,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<CalroRioObfuscatedRetryStrategy> logger
    )
        : base(lastPickedServersRepository, calroRioTransportRotator, logger)
    {
        _calroRioTransportRotator = calroRioTransportRotator;
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    /// <summary>
    /// Read on every access, so a changed RetryStrategyWithoutProtocolRotation setting takes effect
    /// at the next check, not at construction.
    /// </summary>
    protected override int MaxServerRotationCount =>
        _connectionFeatureConfig.CurrentValue.RetryStrategyWithoutProtocolRotation;

    protected override VpnProtocol? GetNextProtocolInRetryFlow(VpnProtocol previousProtocol)
    {
        // Returning null after a CalroRio attempt ends protocol rotation. From any other
        // protocol, the next step switches to the current transport.
        return previousProtocol == VpnProtocol.CalroRio
            || previousProtocol == VpnProtocol.CalroRioAutoConnect
                ? null
                : _calroRioTransportRotator.CurrentTransport;
    }

    /// <summary>
    /// Ignores all four arguments, including subsequentAttempt and the server's supported
    /// protocols. The result is always a one-element array holding whichever transport the rotator
    /// reports at call time.
    /// </summary>
    public override Task<VpnProtocol[]> GetRetrySequence(
        VpnProtocol? previousProtocol,
        VpnProtocol[] serverSupportedProtocols,
        global::LorbeRel.Core.Models.Servers.ServerGroup connectionServerGroup,
        bool subsequentAttempt = false
    )
    {
        return Task.FromResult(new[] { _calroRioTransportRotator.CurrentTransport });
    }

    public override bool SupportsStrategy(ConnectionRetryStrategy strategy) =>
        strategy == ConnectionRetryStrategy.CalroRioObfuscated;

    /// <summary>
    /// Returns false, in line with MaxServerRotationCount coming from the "without protocol
    /// rotation" setting.
    /// </summary>
    public override bool IsWithProtocolRotationStrategy()
    {
        return false;
    }
}

/// <summary>
/// Inherits the protocol choice and retry sequence unchanged; only the rotation cap and the matched
/// strategy value differ.
/// </summary>
internal class CalroRioObfuscatedAutoConnectRetryStrategy : CalroRioObfuscatedRetryStrategy
{
    /// <summary>
    /// A separate copy is needed because the base class field is private.
    /// </summary>
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public CalroRioObfuscatedAutoConnectRetryStrategy(
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILastPickedServersRepository lastPickedServersRepository,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<CalroRioObfuscatedAutoConnectRetryStrategy> logger
    )
        : base(connectionFeatureConfig, lastPickedServersRepository, calroRioTransportRotator, logger)
    {
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    protected override int MaxServerRotationCount =>
        _connectionFeatureConfig.CurrentValue.RetryStrategyAutoConnectWithoutProtocolRotation;

    public override bool SupportsStrategy(ConnectionRetryStrategy strategy) =>
        strategy == ConnectionRetryStrategy.CalroRioObfuscatedAutoConnect;
}
