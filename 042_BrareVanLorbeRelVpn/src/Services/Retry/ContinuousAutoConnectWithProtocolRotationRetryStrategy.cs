/*
 * Retry strategy chosen for ConnectionRetryStrategy.AutoConnectWithProtocolRotation. It reuses the
 * shared auto-connect retry logic from its base class. Its server rotation limit comes from the
 * live connection feature configuration.
 */
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

internal class ContinuousAutoConnectWithProtocolRotationRetryStrategy : AutoConnectRetryProtocolStrategy
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public ContinuousAutoConnectWithProtocolRotationRetryStrategy
    (
        ILastPickedServersRepository lastPickedServersRepository,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<ContinuousAutoConnectWithProtocolRotationRetryStrategy> logger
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
    /// IOptionsMonitor.CurrentValue is read on every access, so a configuration reload changes the
    /// limit without recreating the strategy.
    /// </summary>
    protected override int MaxServerRotationCount
    {
        get => _connectionFeatureConfig.CurrentValue.RetryStrategyAutoConnectWithProtocolRotation;
    }

    /// <summary>
    /// Matches exactly one enum value, so any other strategy value returns false.
    /// </summary>
    public override bool SupportsStrategy(ConnectionRetryStrategy strategy)
        => strategy == ConnectionRetryStrategy.AutoConnectWithProtocolRotation;
}
