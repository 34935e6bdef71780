/*
 * Retry strategy for the group A variant of continuous protocol rotation. It is matched only for
 * the WithContinuousProtocolRotationGroupA strategy and inherits its retry flow from
 * AutoConnectRetryProtocolStrategy. It supplies the protocol order and a server rotation limit
 * that comes from configuration.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

internal class TestingGroupAContinuousWithProtocolRotationRetryStrategy : AutoConnectRetryProtocolStrategy
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public TestingGroupAContinuousWithProtocolRotationRetryStrategy(ILastPickedServersRepository lastPickedServersRepository,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<TestingGroupAContinuousWithProtocolRotationRetryStrategy> logger)
        : base(lastPickedServersRepository, calroRioTransportRotator, logger)
    {
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    /// <summary>
    /// The limit is read from the options monitor on each access, so a configuration change applies
    /// to the next read without rebuilding the strategy. Group B uses a fixed 1 instead.
    /// </summary>
    protected override int MaxServerRotationCount => _connectionFeatureConfig.CurrentValue.RetryStrategyWithProtocolRotation;

    public override bool SupportsStrategy(ConnectionRetryStrategy strategy)
        => strategy == ConnectionRetryStrategy.WithContinuousProtocolRotationGroupA;

    /// <summary>
    /// The order is ValsaLia, then Tcp, then OpenVpnTcp, then OpenVpnUdp. CalroRio jumps to Udp.
    /// Null, including for Udp and OpenVpnUdp, means there is no further protocol.
    /// </summary>
    protected override VpnProtocol? GetNextProtocolInRetryFlow(VpnProtocol currentVpnProtocol)
    {
        return currentVpnProtocol switch
        {
            VpnProtocol.CalroRio => VpnProtocol.Udp,
            VpnProtocol.ValsaLia => VpnProtocol.Tcp,
            VpnProtocol.Tcp => VpnProtocol.OpenVpnTcp,
            VpnProtocol.OpenVpnTcp => VpnProtocol.OpenVpnUdp,
            _ => null
        };
    }

    /// <summary>
    /// Reports true so that callers treat this as a protocol-rotation strategy.
    /// </summary>
    public override bool IsWithProtocolRotationStrategy() => true;
}
