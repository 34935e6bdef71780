/*
 * Contract for asynchronously obtaining IVpnManager instances, with one awaitable method per
 * tunnel type.
 */
using Liberation.Vpn.VPN;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces
{
    public interface IVpnManagerCreator
    {
        Task<IVpnManager> GetOpenVpnManager();
        Task<IVpnManager> GetTelioManager();
    }
}
