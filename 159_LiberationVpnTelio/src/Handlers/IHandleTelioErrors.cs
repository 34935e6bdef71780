using System;
using Liberation.Vpn.Telio.EventArgs;
using Liberation.Vpn.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace Liberation.Vpn.Telio.Handlers;

public interface IHandleTelioErrors
{
    event EventHandler<TelioErrorEventArgs>? ErrorOccurred;

    void HandleAndRaiseTelioError(ErrorMessage errorState, VpnConnection? connection);
}
