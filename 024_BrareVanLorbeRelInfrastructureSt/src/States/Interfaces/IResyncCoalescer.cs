/*
 * Accepts a resync request that names a peer process id and the checksum received from it.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;

internal interface IResyncCoalescer
{
    Task RequestResync(int peerPid, int receivedChecksum);
}
