/*
 * Declares the legacy asynchronous calls that connect with a connection description, disconnect,
 * and return the current connection status.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public interface IVpnConnectionManagerGrpc
    {
        Task Connect(VpnConnectionProxy connection);
        Task Disconnect();
        Task<VpnConnectionStatusProxy> GetCurrentConnection();
    }
}
