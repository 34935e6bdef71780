/*
 * Contract that checks whether the requested connection is compatible and picks the VPN protocol
 * it should use, both from UiConnectParameters.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IConnectionCompatibilityService
{
    Task<bool> ResolveConnectionCompatibilities(UiConnectParameters parameters);

    Task<VpnProtocol> ResolveConnectionProtocol(UiConnectParameters serverGroup);
}
