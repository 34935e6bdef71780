/*
 * Contract for restoring the last VPN connection; cancellation is optional.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces
{
    public interface IVpnConnectionRestoreService
    {
        Task RestoreLastConnectionAsync(CancellationToken cancellationToken = default);
    }
}
