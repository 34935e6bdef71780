using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>The connect, quick-connect, reconnect and disconnect requests the app publishes, carried out by the connection controller.</summary>
internal class VpnConnectionRequestRoutingService(IVpnConnectionController controller) :
    IEventHandler<LegacyConnectionRequested>,
    IEventHandler<LegacyQuickConnectRequested>,
    IEventHandler<LegacyReconnectRequested>,
    IEventHandler<LegacyDisconnectRequested>
{
    public Task Handle(LegacyConnectionRequested request, CancellationToken ct) => controller.Connect(request.UiConnectParameters);

    public Task Handle(LegacyQuickConnectRequested request, CancellationToken ct) => controller.QuickConnectAsync(request.AnalyticsSource);

    public Task Handle(LegacyReconnectRequested request, CancellationToken ct) => controller.Reconnect(request.Request);

    public Task Handle(LegacyDisconnectRequested request, CancellationToken ct) => controller.Disconnect(request.AnalyticsData);
}
