/*
 * Asynchronous connection contract: Connect and Disconnect report their outcome as a bool, and
 * GetCurrentConnection returns a ConnectionStatusResponse.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

public interface IVpnConnectionManagerGrpcV2
{
    Task<bool> Connect(ConnectionRequest connection);
    Task<bool> Disconnect();
    Task<ConnectionStatusResponse> GetCurrentConnection();
}
