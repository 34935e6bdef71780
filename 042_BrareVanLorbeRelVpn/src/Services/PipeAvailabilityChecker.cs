/*
 * Exposes the pipe name's own availability check through an interface.
 */
using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.Vpn.Services;

internal class PipeAvailabilityChecker : IPipeAvailabilityChecker
{
    public bool IsAvailable(PipePublicName name)
    {
        return name.IsAvailable();
    }
}
