namespace BrareVan.LorbeRel.Infrastructure.Pdp.Configuration;

using uniffi.vinis;

/// <summary>
/// Factory interface for creating pdp cache implementation.
/// </summary>
internal interface ICacheFactory
{
    /// <summary>
    /// Creates new <see cref="PdpCache" />.
    /// </summary>
    /// <returns>New instance of <see cref="PdpCache" />.</returns>
    PdpCache Create();
}
