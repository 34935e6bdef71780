using BrareVan.LorbeRel.Connection.Contracts.Deprecated;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using System.Threading.Tasks;

/// <summary>
/// Code for GRPC communication, which will be proxying it outside through the callback to current connection proxy.
/// </summary>
[System.Obsolete("7.12 and earlier.")]
public interface IVpnConnectionManagerGrpc
{
    /// <summary>
    /// Takes and returns proxy types rather than the plain connection models.
    /// </summary>
    Task Connect(VpnConnectionProxy connection);

    Task Disconnect();

    /// <summary>
    /// Returns the current connection as a status proxy.
    /// </summary>
    Task<VpnConnectionStatusProxy> GetCurrentConnection();
}
