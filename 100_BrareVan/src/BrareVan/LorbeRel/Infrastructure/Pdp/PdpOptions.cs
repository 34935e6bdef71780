using System;
using uniffi.vinis;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Settings of the pin provider: the app named in the melranex-agent header, the request timeout
/// and the secondary pins cache.
/// </summary>
internal class PdpOptions
{
    public string? AppName { get; init; }
    public string? Version { get; init; }
    public string? DeviceInfo { get; init; }
    public TimeSpan Timeout { get; init; } = TimeSpan.FromSeconds(10);
    public PdpCache? Cache { get; init; }
}
