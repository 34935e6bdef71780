/*
 * Contract for a host that starts and stops the VPN and raises events for state messages, error
 * messages and assigned IP information.
 */
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

internal interface IVpnHost
{
    Task Start(CancellationToken cancellationToken = default);

    Task Stop();

    event EventHandler<EventArgs<string>>? StateMessageReceived;

    event EventHandler<EventArgs<OpenVpnError>>? ErrorMessageReceived;

    event EventHandler<EventArgs<AssignedIpInformation>>? AssignedIpReceived;
}
