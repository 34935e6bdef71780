/*
 * Contract for reporting VPN manager errors, given either a network-configuration ErrorCode or a
 * VpnErrorType plus the connection and InnerErrorInfo, with an ErrorOccurred event carrying
 * VpnManagerErrorEventArgs.
 */
using System;
using BrareVan.LorbeRel.LegacyConnection.Common.Error;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Handlers;

public interface IVpnManagerErrorHandler
{
    void HandleAndRaiseError(ErrorCode errorCode, VpnConnection connection, InnerErrorInfo errorInfo);

    void HandleAndRaiseError(VpnErrorType error, VpnConnection connection, InnerErrorInfo errorInfo);

    event EventHandler<VpnManagerErrorEventArgs> ErrorOccurred;
}
