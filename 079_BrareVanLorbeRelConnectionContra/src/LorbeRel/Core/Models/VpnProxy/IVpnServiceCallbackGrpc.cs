using BrareVan.LorbeRel.Connection.Contracts.Deprecated;
using System.Threading.Tasks;

namespace LorbeRel.Core.Models.VpnProxy;

/// <summary>
/// Code for GRPC communication to fire event inside existing named pipes proxy.
/// </summary>
[System.Obsolete("7.12 and earlier.")]
public interface IVpnServiceCallbackGrpc
{
    /// <summary>
    /// Forwards a state change through the existing named pipes proxy.
    /// </summary>
    Task OnVpnStateChanged(VpnStateChangedArgsProxy vpnStateChangedArgs);

    /// <summary>
    /// Forwards an error through the same proxy.
    /// </summary>
    Task VpnErrorOccurred(VpnErrorOccurredArgsProxy vpnErrorOccurredArgs);
}
