/*
 * Contract for driving a Telio VPN connection: connect from a VpnConnection with a cancellation
 * token, disconnect, deinitialize, and stop and clean the adapter. It raises state-change and
 * error events and reports the Telio version and last error text.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.Connection.Telio.Management.Entities;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;

public interface ITelioConnector
{
    Task SendConnectCommand(VpnConnection connection, CancellationToken ct);

    Task SendDisconnectCommand();

    Task Deinitialize();

    Task StopAndCleanAdapter();

    event EventHandler<TelioEventArgs> StateChanged;

    event EventHandler<ResultException>? ErrorOccurred;

    string TelioVersion { get; }
    string LastTelioError();
}
