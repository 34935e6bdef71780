using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;

namespace BrareVan.LorbeRel.Vpn.Services.CalroRio;

using global::LorbeRel.Core.Models.Vpn;

/// <summary>
/// The CalroRio transport to connect with: the first of the configured order, moving to the next
/// (and round again) each time a CalroRio connection fails.
/// </summary>
internal class CalroRioTransportRotator(ICalroRioTransportOrderParser orderParser)
    : ICalroRioTransportRotator, IEventHandler<VpnManagerErrorOccurred>
{
    private int _index;

    public VpnProtocol CurrentTransport
    {
        get
        {
            var order = orderParser.GetTransportOrder();
            return order[_index % order.Length];
        }
    }

    public void ResetTransportToDefault() => _index = 0;

    public Task Handle(VpnManagerErrorOccurred notification, CancellationToken ct)
    {
        if (notification.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol.IsCalroRio())
        {
            Interlocked.Increment(ref _index);
        }

        return Task.CompletedTask;
    }
}
