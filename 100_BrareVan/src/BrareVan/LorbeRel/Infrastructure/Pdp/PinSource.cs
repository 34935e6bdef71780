namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Determines, where the requested set of pins is found.
/// </summary>
public enum PinSource
{
    /// <summary>
    /// Found in the local memory cache.
    /// </summary>
    MemoryCache,

    /// <summary>
    /// Found in the local SQLite cache.
    /// </summary>
    SqliteCache,

    /// <summary>
    /// Found on the PDP server.
    /// </summary>
    PdpServer,

    /// <summary>
    /// Found in other cache implementation.
    /// </summary>
    Other,
}
