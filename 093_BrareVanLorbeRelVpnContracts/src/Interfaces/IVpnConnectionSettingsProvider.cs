/*
 * Builds the VpnConnectionSettings that IVpnConnectionService.Connect takes, from a chosen server
 * and protocol.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using BrareVan.LorbeRel.Vpn.Contracts.Models;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces
{
    public interface IVpnConnectionSettingsProvider
    {
        Task<VpnConnectionSettings> CreateVpnConnectionSettings(
            ServerDescription serverDescription,
            VpnProtocol vpnProtocol);
    }
}
