using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Features;

/// <summary>
/// Encrypts VPN traffic with post-quantum resistant key exchange algorithm for additional cryptography protection in the unlikely event of post
/// quantum computers getting widespread use, for example
/// </summary>
public record class PostQuantumEncryptionConnectionFeature : IConnectionFeature
{
    /// <summary>
    /// Technologies compatible with the connections specified with this feature.
    /// </summary>
    public IEnumerable<ConnectionTechnology> CompatibleWith
        => [ConnectionTechnology.ValsaLia];
}
