/*
 * Works out whether the VPN protocol must change for threat protection, and carries the change out
 * once it is agreed. The constructor registers two query handlers: one computes the current
 * demand, and the other acts on a demand passed back. Dispose removes both, so this instance
 * answers these queries only between construction and disposal. Each decision reads fresh state
 * through the query source and sends changes as commands, and every call to ChangeProtocolToAuto
 * publishes a fire-and-forget AutoConnectProtocolChanged event.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Connection.Contracts.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator.Messages;
using BrareVan.LorbeRel.Connection.Contracts.Notifications;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.Events;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

internal class ProtocolChangeProxy : IDisposable
{
    private readonly IQuerySource _querySource;
    private readonly ICommandSource _commandSource;
    private readonly IEventFacade _eventFacade;
    private readonly IQueryTarget _queryTarget;

    public ProtocolChangeProxy(
        IQuerySource querySource,
        ICommandSource commandSource,
        IEventFacade eventFacade,
        IQueryTarget queryTarget)
    {
        _querySource = querySource;
        _commandSource = commandSource;
        _eventFacade = eventFacade;
        _queryTarget = queryTarget;
        // Both handlers turn the computed DemandType back into a DemandTypeResult with Create,
        // because these queries return the string wrapper.
        _queryTarget.Add<ProtocolChangeAgreeWithDemand, DemandTypeResult>(
            async (demand) => DemandTypeResult.Create(await CalculateAgreeWithDemand(demand.Demand)));
        _queryTarget.Add<QueryProtocolChangeDemanderResponse, DemandTypeResult>(async _ =>
            DemandTypeResult.Create(await CalculateQueryDemandAppliesType()));
    }

    public async Task<DemandType> QueryDemandApplies()
    {
        return await CalculateQueryDemandAppliesType();
    }

    private async Task<DemandType> CalculateQueryDemandAppliesType()
    {
        VpnProtocol activeVpnProtocol = await _querySource.Query(
            new GetActiveConnectionProtocol()).ConfigureAwait(false);

        // When the VPN is disconnected and the protocol is already Auto, a ValsaLia protocol is
        // switched without asking the user, so no demand is returned.
        if (await CanChangeProtocolQuietly().ConfigureAwait(false) &&
            activeVpnProtocol is VpnProtocol.ValsaLia or VpnProtocol.ValsaLiaServerForward or VpnProtocol.ValsaLiaRelayed)
        {
            await ChangeProtocolToAuto(canChangeQuietly: true);
            return DemandType.None;
        }

        // The compatibility query is sent only when the Travis driver is enabled. When the driver
        // is disabled, the && short-circuits and TCP counts as incompatible, which lets the
        // reconnect and change arms below match.
        bool isTravisDriverEnabled = await _querySource.Query(new IsTravisDriverEnabled()).ConfigureAwait(false);
        bool tcpCompatibleWithThreatProtection = isTravisDriverEnabled && await _querySource
            .Query(new IsTcpCompatibleWithThreatProtection()).ConfigureAwait(false);

        ConnectionProtocol connectionProtocol = await _querySource.Query(
            new GetConnectionProtocol()).ConfigureAwait(false);

        // Example: with the Auto protocol, a connection over ValsaLia, the driver disabled and
        // OpenVpnUdp reported active, the result is ReconnectToVpnAutoProtocolChangeToValsalia;
        // with OpenVpnUdp inactive, it is ReconnectToVpnAutoProtocolChangeToUdp.
        var isReconnectNeeded = await NeedsReconnect().ConfigureAwait(false);
        // Arm order matters: the reconnect arms come before the plain ChangeProtocol arm, so a
        // connected ValsaLia session gets a reconnect demand and not a silent change.
        return connectionProtocol switch
        {
            ConnectionProtocol.Manual or ConnectionProtocol.Smart
                when isReconnectNeeded && !tcpCompatibleWithThreatProtection => await _querySource.Query(new ConnectionIsVpnProtocolActive(VpnProtocol.OpenVpnUdp))
                                    ? DemandType.ReconnectToVpnChangeToValsalia
                                    : DemandType.ReconnectToVpnChangeToUdp,
            ConnectionProtocol.Auto
                when isReconnectNeeded && !tcpCompatibleWithThreatProtection => await _querySource.Query(new ConnectionIsVpnProtocolActive(VpnProtocol.OpenVpnUdp))
                                    ? DemandType.ReconnectToVpnAutoProtocolChangeToValsalia
                                    : DemandType.ReconnectToVpnAutoProtocolChangeToUdp,
            _ when activeVpnProtocol is VpnProtocol.ValsaLia or VpnProtocol.ValsaLiaServerForward or VpnProtocol.ValsaLiaRelayed && !tcpCompatibleWithThreatProtection
                                    => DemandType.ChangeProtocol,
            _ => DemandType.None
        };
    }

    public void Dispose()
    {
        // Removes both handlers registered in the constructor, after which this instance no longer
        // answers these queries.
        _queryTarget.Remove<QueryProtocolChangeDemanderResponse, DemandTypeResult>();
        _queryTarget.Remove<ProtocolChangeAgreeWithDemand, DemandTypeResult>();
    }

    internal async Task ChangeProtocolToAuto(bool canChangeQuietly = false)
    {
        // The accepted query is always sent, even on the quiet path, because it is evaluated
        // before canChangeQuietly; the switch to Auto happens when either one is true.
        if (await _querySource.Query(new ProtocolChangeDemanderAccepted()).ConfigureAwait(false) || canChangeQuietly)
        {
            await _commandSource.Command(ChangeConnectionProtocol.Auto).ConfigureAwait(false);
        }

        // Published whether or not the protocol was changed, and not awaited.
        _eventFacade.PublishAndForget(new AutoConnectProtocolChanged());
    }

    /// <summary>
    /// A reconnect is needed only while a connection exists and its current protocol is one of the
    /// ValsaLia variants.
    /// </summary>
    private async Task<bool> NeedsReconnect()
    {
        var vpnState = await _querySource.Query(new GetVpnCurrentConnectionState()).ConfigureAwait(false);
        if (vpnState == VpnState.Disconnected)
        {
            return false;
        }

        VpnProtocol vpnProtocol = await _querySource.Query(new GetCurrentVpnProtocol()).ConfigureAwait(false);
        return vpnProtocol is VpnProtocol.ValsaLia or VpnProtocol.ValsaLiaServerForward or VpnProtocol.ValsaLiaRelayed;
    }

    private async Task<DemandType> CalculateAgreeWithDemand(DemandTypeResult demandTypeResult)
    {
        // Demands outside the three groups, such as None or CloseFirefox, match no case and send
        // no command.
        switch (demandTypeResult.ToEnum())
        {
            case DemandType.ReconnectToVpnAutoProtocolChangeToValsalia:
            case DemandType.ReconnectToVpnChangeToValsalia:
                // The accept command is sent before ChangeProtocolToAuto, which gates the switch
                // on the ProtocolChangeDemanderAccepted query; the reconnect comes last, so it
                // runs after the protocol change.
                await _commandSource.Command(new ProtocolChangeDemanderAcceptProtocol()).ConfigureAwait(false);
                await ChangeProtocolToAuto().ConfigureAwait(false);
                await _commandSource.Command(new VpnReconnect()).ConfigureAwait(false);
                break;

            case DemandType.ReconnectToVpnAutoProtocolChangeToUdp:
            case DemandType.ReconnectToVpnChangeToUdp:
                // UDP demands switch with ChangeProtocolToUdp instead of going through
                // ChangeProtocolToAuto, so no AutoConnectProtocolChanged event is published for
                // them.
                await _commandSource.Command(new ProtocolChangeDemanderAcceptProtocol()).ConfigureAwait(false);
                await _commandSource.Command(new ChangeProtocolToUdp()).ConfigureAwait(false);
                await _commandSource.Command(new VpnReconnect()).ConfigureAwait(false);
                break;

            // Matches the demand computed when no reconnect arm applied but the active protocol is
            // a ValsaLia variant, so the protocol changes without a reconnect.
            case DemandType.ChangeProtocol:
                await _commandSource.Command(new ProtocolChangeDemanderAcceptProtocol()).ConfigureAwait(false);
                await ChangeProtocolToAuto().ConfigureAwait(false);
                break;
        }

        // Always None, whatever the demand and whether or not any command was sent.
        return DemandType.None;
    }

    private async Task<bool> CanChangeProtocolQuietly()
    {
        // The conditions are queried in order, and the connection-protocol query runs only when
        // the state is Disconnected.
        return await _querySource.Query(new GetVpnCurrentConnectionState()).ConfigureAwait(false)
            == VpnState.Disconnected &&
           await _querySource.Query(new GetConnectionProtocol()).ConfigureAwait(false)
            == ConnectionProtocol.Auto;
    }
}
