/*
 * Describes one VPN configuration: Build asynchronously turns a ConnectionRequest into a string,
 * and the adapter name, adapter description and VpnTechnology identify what it applies to.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces
{
    public interface IVpnConfig
    {
        Task<string> Build(ConnectionRequest serverIp);

        string AdapterDescription { get; }

        string AdapterName { get; }

        VpnTechnology VpnTechnology { get; }
    }
}
