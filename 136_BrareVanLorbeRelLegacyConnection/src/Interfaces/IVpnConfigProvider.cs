/*
 * Looks up an IVpnConfig either by a VpnTechnology value or by a technology description string.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces
{
    public interface IVpnConfigProvider
    {
        IVpnConfig Get(VpnTechnology vpnTechnology);

        IVpnConfig Get(string vpnTechnologyDescription);
    }
}
