/*
 * Holds a settable meshnet IP address and user id, and asynchronously reports the adapter's state.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;

public interface IValsaliaAdapterStateProvider
{
    string MeshnetIpAddress { get; set; }
    int UserId { get; set; }
    Task<ValsaliaAdapterState> GetAdapterState();
}
