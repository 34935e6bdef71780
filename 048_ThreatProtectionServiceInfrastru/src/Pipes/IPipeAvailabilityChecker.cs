using BrareVan.Communication.Pipes;

namespace ThreatProtectionService.Infrastructure.Pipes;

/// <summary>
/// Reports whether a pipe with the given public name is available.
/// </summary>
public interface IPipeAvailabilityChecker
{
    bool IsAvailable(PipePublicName name);
}
