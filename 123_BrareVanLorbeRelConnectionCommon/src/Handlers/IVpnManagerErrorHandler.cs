/*
 * Contract for turning a VPN failure into an ErrorOccurred event; in VpnManagerErrorHandler the
 * ErrorCode overload maps the code to a VpnErrorType and then takes the same path as the other
 * overload.
 */
using BrareVan.LorbeRel.Connection.Common.Error;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.Connection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Common.Handlers;

public interface IVpnManagerErrorHandler
{
    event EventHandler<VpnManagerErrorEventArgs> ErrorOccurred;

    void HandleAndRaiseError(ErrorCode errorCode, VpnConnection connection, InnerErrorInfo errorInfo);

    void HandleAndRaiseError(VpnErrorType error, VpnConnection connection, InnerErrorInfo errorInfo);
}
