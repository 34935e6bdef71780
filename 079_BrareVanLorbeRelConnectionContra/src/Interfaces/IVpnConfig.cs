/*
 * Defines one technology's VPN configuration: adapter name and description, plus Build, which
 * asynchronously turns a connection request into a string.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Requests;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

public interface IVpnConfig
{
    VpnTechnology VpnTechnology { get; }
    string AdapterDescription { get; }
    string AdapterName { get; }
    Task<string> Build(ConnectionRequest serverIp);
}
