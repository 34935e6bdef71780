using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

/// <summary>
/// Test group B uses the same protocol order as group A but caps server rotation at 1.
/// </summary>
internal class TestingGroupBContinuousWithProtocolRotationRetryStrategy : AutoConnectRetryProtocolStrategy
{
    public TestingGroupBContinuousWithProtocolRotationRetryStrategy(ILastPickedServersRepository lastPickedServersRepository,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<TestingGroupBContinuousWithProtocolRotationRetryStrategy> logger)
        : base(lastPickedServersRepository, calroRioTransportRotator, logger)
    {
    }

    // Fixed number for group B since for testing protocol switching while staying on the same server
    protected override int MaxServerRotationCount => 1;

    public override bool SupportsStrategy(ConnectionRetryStrategy strategy)
        => strategy == ConnectionRetryStrategy.WithContinuousProtocolRotationGroupB;

    /// <summary>
    /// Same order as group A. For example, a ValsaLia failure is followed by Tcp, then OpenVpnTcp,
    /// then OpenVpnUdp, and after that null.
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

    public override bool IsWithProtocolRotationStrategy() => true;
}
