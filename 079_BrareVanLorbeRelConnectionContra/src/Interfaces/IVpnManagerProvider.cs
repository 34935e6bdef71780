/*
 * Asynchronously supplies IVpnManager instances, one awaitable method per tunnel kind.
 */
using Liberation.Vpn.VPN;
using LorbeRel.Core.Enums;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces
{
    public interface IVpnManagerProvider
    {
        Task<IVpnManager> GetOpenVpnManager();
        /// <summary>
        /// The tuple also carries the interface name and implementation type.
        /// </summary>
        Task<(IVpnManager Manager, string InterfaceName, ValsaLiaImplementationType ImplementationType)> GetValsaliaManager();
    }
}
