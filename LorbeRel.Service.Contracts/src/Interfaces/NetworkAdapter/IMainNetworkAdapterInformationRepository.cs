/*
 * One call that gets and updates the main network adapter information; its result may be null.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;

namespace LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;

public interface IMainNetworkAdapterInformationRepository
{
    NetworkAdapterInformation? GetAndUpdateMainNetworkAdapterInformation();
}
