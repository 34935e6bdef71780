using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Features;

/// <summary>
/// Distorts OpenVPN's recognizable "fingerprint", as well as encrypts outgoing OpenVPN traffic to hide its contents from MiTM
/// thus making it extremely hard to detect and block.
/// </summary>
public class ObfuscationConnectionFeature : IConnectionFeature
{
    /// <summary>
    /// Technologies compatible with the connections specified with this technology.
    /// </summary>
    public IEnumerable<ConnectionTechnology> CompatibleWith
        => [ConnectionTechnology.OpenVPN];
}
