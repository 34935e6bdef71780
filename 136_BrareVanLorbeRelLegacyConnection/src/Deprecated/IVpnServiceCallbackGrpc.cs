/*
 * Declares the legacy callbacks that report state changes and errors, each with an argument object
 * derived from AbstractVpnArgsProxy.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public interface IVpnServiceCallbackGrpc
    {
        Task OnVpnStateChanged(VpnStateChangedArgsProxy vpnStateChangedArgs);
        Task VpnErrorOccurred(VpnErrorOccurredArgsProxy vpnErrorOccurredArgs);
    }
}
