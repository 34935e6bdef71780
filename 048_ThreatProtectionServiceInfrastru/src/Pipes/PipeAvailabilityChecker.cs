using BrareVan.Communication.Pipes;

namespace ThreatProtectionService.Infrastructure.Pipes;

public sealed class PipeAvailabilityChecker : IPipeAvailabilityChecker
{
    /// <summary>
    /// This forwards to the pipe name's own availability check.
    /// </summary>
    public bool IsAvailable(PipePublicName name)
    {
        return name.IsAvailable();
    }
}
