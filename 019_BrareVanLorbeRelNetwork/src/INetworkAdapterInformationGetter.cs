using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using System.Net.NetworkInformation;

namespace BrareVan.LorbeRel.Network;

/// <summary>
/// Turns a System.Net NetworkInterface into the legacy connection model, so callers need not read
/// adapter properties themselves.
/// </summary>
internal interface INetworkAdapterInformationGetter
{
    /// <summary>
    /// Gets the network adapter information for the specified network interface.
    /// </summary>
    /// <param name="networkInterface">Network interface to the network adapter.</param>
    /// <returns><see cref="NetworkAdapterInformation"/></returns>
    NetworkAdapterInformation GetNetworkAdapterInformation(NetworkInterface networkInterface);
}
