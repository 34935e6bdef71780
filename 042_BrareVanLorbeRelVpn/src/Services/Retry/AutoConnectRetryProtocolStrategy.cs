/*
 * Lets auto-connect retries skip server rotation for the dedicated server group. For that group it
 * marks rotation as used up by setting the rotated count to MaxServerRotationCount, then returns
 * the server the caller asked for. Every other group goes to the base class's rotation.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

internal abstract class AutoConnectRetryProtocolStrategy : BaseRetryProtocolStrategy
{
    protected AutoConnectRetryProtocolStrategy(
        ILastPickedServersRepository lastPickedServersRepository,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<AutoConnectRetryProtocolStrategy> logger)
        : base(lastPickedServersRepository, calroRioTransportRotator, logger)
    {
    }

    public override async Task<ServerDescription?> GetRotatedServer(UiConnectParameters uiConnectParameters)
    {
        if (uiConnectParameters.Query.ServerGroup == ServerGroup.Dedicated)
        {
            SetServerRotatedCount(MaxServerRotationCount);
            // This value is returned as is and is not checked for null here.
            return uiConnectParameters.DirectServerToConnect;
        }

        return await base.GetRotatedServer(uiConnectParameters);
    }
}
