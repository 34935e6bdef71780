using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Represents a set of data regarding the pinned domain.
/// </summary>
public readonly struct DomainPin
{
    /// <summary>
    /// Gets the pinned domain.
    /// </summary>
    public required string Domain { get; init; }
    /// <summary>
    /// Gets the fingerprints of the public keys.
    /// </summary>
    public required IReadOnlyCollection<byte[]> Fingerprints { get; init; }
    /// <summary>
    /// Gets the date and time when the pins expire.
    /// </summary>
    public required DateTimeOffset Expiration { get; init; }
    /// <summary>
    /// Gets the source of the pin (PDP server or cached).
    /// </summary>
    public PinSource Source { get; init; }
}
