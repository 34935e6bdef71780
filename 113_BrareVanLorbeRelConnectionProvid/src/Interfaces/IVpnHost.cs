using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Interfaces;

internal interface IVpnHost
{
    Task Start(CancellationToken cancellationToken = default);

    Task Stop();

    event EventHandler<EventArgs<string>>? StateMessageReceived;

    event EventHandler<EventArgs<ValsaLiaError>>? ErrorMessageReceived;

    event EventHandler<EventArgs<AssignedIpInformation>>? AssignedIpReceived;
}
