/*
 * Contract that reports whether a pipe, identified by its public name, is available.
 */
namespace BrareVan.LorbeRel.Vpn.Services;

using BrareVan.Communication.Pipes;

internal interface IPipeAvailabilityChecker
{
    bool IsAvailable(PipePublicName name);
}
