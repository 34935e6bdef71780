/*
 * Reports the family VPN feature as on or off whenever a VPN connection-state notification
 * arrives, using the current connection state rather than the notification's contents.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Family.Features;

internal sealed class FamilyVpnStateReporter : FamilyFeatureStateReporter, IEventHandler<VpnConnectionStateChanged>
{
    private readonly IVpnConnectionStateService _vpnConnection;

    public FamilyVpnStateReporter(IVpnConnectionStateService vpnConnection, IFamilyEventReporter reporter)
        : base(FamilyFeature.Vpn, reporter)
    {
        _vpnConnection = vpnConnection;
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        ReportChange();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Only Disconnected and Connected map to a value. Any other state returns null, which
    /// ReportChange skips, so in-between states send nothing and the last reported value stands.
    /// </summary>
    protected override bool? IsOn()
    {
        return _vpnConnection.VpnState switch
        {
            VpnState.Disconnected => false,
            VpnState.Connected => true,
            _ => null,
        };
    }
}
