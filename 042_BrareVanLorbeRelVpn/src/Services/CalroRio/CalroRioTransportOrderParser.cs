using BrareVan.LorbeRel.AbTesting;
using BrareVan.LorbeRel.AbTesting.Models;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Vpn.Services.CalroRio;

using global::LorbeRel.Core.Models.Vpn;

/// <summary>
/// The CalroRio transports to try, in order: TCP only while UDP is off; otherwise the A/B group
/// decides (A: UDP first, the others TCP first).
/// </summary>
internal class CalroRioTransportOrderParser(
    IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
    IOptionsMonitor<AbTestsFeatureConfig> abTestsConfig) : ICalroRioTransportOrderParser
{
    public VpnProtocol[] GetTransportOrder()
    {
        if (!connectionFeatureConfig.CurrentValue.IsCalroRioUdpEnabled)
        {
            return [VpnProtocol.CalroRio];
        }

        return abTestsConfig.CurrentValue.GetCalroRioTransportTestGroup() == AbGroup.A
            ? [VpnProtocol.CalroRioQuic, VpnProtocol.CalroRio]
            : [VpnProtocol.CalroRio, VpnProtocol.CalroRioQuic];
    }
}
