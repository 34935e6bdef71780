namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Provides extension methods for <see cref="PinSource"/>.
/// </summary>
public static class PinSourceExtensions
{
    /// <summary>
    /// Determines whether the pin is from a secondary cache.
    /// </summary>
    /// <param name="source">The pin source.</param>
    /// <returns><c>true</c> if the pin does not come from the PDP server; otherwise, <c>false</c>.</returns>
    public static bool IsFromCache(this PinSource source)
    {
        // Any value other than PdpServer counts as cached, including values added to the enum
        // later.
        return source is not PinSource.PdpServer;
    }
}
