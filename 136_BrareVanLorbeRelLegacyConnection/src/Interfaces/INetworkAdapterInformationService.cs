/*
 * Contract for synchronously looking up NetworkAdapterInformation for several adapter roles, each
 * through its own parameterless method, including the main, identified, Valsalia, LorbeRel TAP and
 * active VPN adapters.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

public interface INetworkAdapterInformationService
{
    NetworkAdapterInformation GetMainIdentifiedAdapterInformation();

    NetworkAdapterInformation GetMainNetworkAdapterInformation();

    NetworkAdapterInformation GetValsaliaNetworkAdapterInformation();

    NetworkAdapterInformation GetLorbeRelTapNetworkAdapterInformation();

    NetworkAdapterInformation GetActiveVpnNetworkAdapterInformation();
}
