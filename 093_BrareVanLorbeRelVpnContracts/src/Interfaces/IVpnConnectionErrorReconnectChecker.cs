/*
 * Decides from an Ens connection error whether to reconnect to a different server.
 */
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionErrorReconnectChecker
{
    bool ShouldReconnectToNewServer(EnsConnectionError error);
}
