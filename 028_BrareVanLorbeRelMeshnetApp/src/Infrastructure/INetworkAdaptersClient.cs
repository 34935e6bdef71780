/*
 * Contract for asynchronously querying the current ValsaliaAdapterState value.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal interface INetworkAdaptersClient
{
    Task<ValsaliaAdapterState> GetValsaliaAdapterState();
}
