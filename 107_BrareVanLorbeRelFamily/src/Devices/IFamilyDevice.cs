/*
 * Supplies this device's family id asynchronously, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Family.Devices;

internal interface IFamilyDevice
{
    Task<string> GetId(CancellationToken cancellationToken);
}
