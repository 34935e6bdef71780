using System.Collections.Generic;
using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Servers.Features;

public record PostQuantumEncryptionConnectionFeature : IConnectionFeature
{
    /// <summary>
    /// Post-quantum encryption is only offered for ValsaLia connections; other technologies should
    /// treat this feature as unavailable.
    /// </summary>
    public IEnumerable<ConnectionTechnology> CompatibleWith => [ConnectionTechnology.ValsaLia];
}
