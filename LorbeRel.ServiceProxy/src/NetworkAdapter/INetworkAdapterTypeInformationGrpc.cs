using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;

namespace LorbeRel.ServiceProxy.NetworkAdapter;

public interface INetworkAdapterTypeInformationGrpc
{
    Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation();
    Task<ValsaliaAdapterState> GetValsaliaAdapterState();
}
