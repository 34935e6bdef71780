/*
 * Exposes the CalroRio transport currently in use and a way to reset it to its default.
 */
namespace BrareVan.LorbeRel.Vpn.Services.CalroRio;

using global::LorbeRel.Core.Models.Vpn;

public interface ICalroRioTransportRotator
{
    VpnProtocol CurrentTransport { get; }
    void ResetTransportToDefault();
}
