/*
 * Declares gRPC-facing connect, disconnect and status-query operations; Connect and Disconnect
 * return a bool outcome, and GetCurrentConnection returns a ConnectionStatusResponse.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.Connection.Contracts.Responses;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

public interface IVpnConnectionManagerGrpcV2
{
    Task<bool> Connect(ConnectionRequest connection);

    Task<bool> Disconnect();

    Task<ConnectionStatusResponse> GetCurrentConnection();
}
