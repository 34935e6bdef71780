/*
 * Looks up the IVpnConfig for a technology, given either its enum value or a description string.
 */
using BrareVan.LorbeRel.Connection.Contracts.Enums;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

public interface IVpnConfigProvider
{
    IVpnConfig Get(VpnTechnology vpnTechnology);

    IVpnConfig Get(string vpnTechnologyDescription);
}
