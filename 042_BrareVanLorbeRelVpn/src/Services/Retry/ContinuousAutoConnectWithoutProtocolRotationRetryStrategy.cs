/*
 * Retry strategy chosen for ConnectionRetryStrategy.AutoConnectWithoutProtocolRotation. It takes
 * its rotation limit from its own field in the live connection feature configuration. It also
 * overrides GetRetryProtocol so that no retry protocol is ever produced.
 */
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

internal class ContinuousAutoConnectWithoutProtocolRotationRetryStrategy : AutoConnectRetryProtocolStrategy
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public ContinuousAutoConnectWithoutProtocolRotationRetryStrategy
    (
        ILastPickedServersRepository lastPickedServersRepository,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<ContinuousAutoConnectWithoutProtocolRotationRetryStrategy> logger
    )
        : base
        (
            lastPickedServersRepository,
            calroRioTransportRotator,
            logger
        )
    {
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    /// <summary>
    /// Reads RetryStrategyAutoConnectWithoutProtocolRotation from CurrentValue on each access, so
    /// reloaded configuration takes effect immediately.
    /// </summary>
    protected override int MaxServerRotationCount
    {
        get => _connectionFeatureConfig.CurrentValue.RetryStrategyAutoConnectWithoutProtocolRotation;
    }

    public override bool SupportsStrategy(ConnectionRetryStrategy strategy)
        => strategy == ConnectionRetryStrategy.AutoConnectWithoutProtocolRotation;

    /// <summary>
    /// Ignores all three arguments and returns an already completed task holding null, whatever the
    /// previous protocol or the supported lists were.
    /// </summary>
    public override Task<VpnProtocol?>
        GetRetryProtocol(VpnProtocol? previousAttemptProtocol, VpnProtocol[]? serverSupportedProtocols,
            VpnProtocol[] connectionSupportedProtocols) =>
        Task.FromResult<VpnProtocol?>(null);
}
