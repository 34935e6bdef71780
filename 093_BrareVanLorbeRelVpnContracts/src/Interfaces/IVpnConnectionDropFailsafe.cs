/*
 * Contract for checking for an unexpected connection drop, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionDropFailsafe
{
    Task CheckUnexpectedConnectionDrop(CancellationToken cancellationToken);
}
