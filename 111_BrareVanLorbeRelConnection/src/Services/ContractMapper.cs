/*
 * Converts the connection layer's internal VPN types into contract notifications, responses and
 * core models, with Mapperly supplying the bodies of the partial methods from their attributes.
 * The two event-argument overloads build notifications by hand and reuse the state and error
 * overloads, so every state change or error goes through the same state collapsing and error-type
 * translation. Enums are matched by member name, and the flow-context mapping drops each listed
 * internal field so only the remaining members reach the response.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Authentication;
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Notifications;
using BrareVan.LorbeRel.Connection.Contracts.Responses;
using BrareVan.LorbeRel.Connection.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Vpn;
using Riok.Mapperly.Abstractions;
using ConnectionErrorOccurred = BrareVan.LorbeRel.Connection.Contracts.Notifications.ConnectionErrorOccurred;
using ConnectionStateChanged = BrareVan.LorbeRel.Connection.Contracts.Notifications.ConnectionStateChanged;
using VpnError = BrareVan.LorbeRel.Connection.Contracts.Models.VpnError;
using VpnErrorType = BrareVan.LorbeRel.Connection.Contracts.Enums.VpnErrorType;
using VpnState = LorbeRel.Core.Models.Vpn.VpnState;

namespace BrareVan.LorbeRel.Connection.Services;

[Mapper]
internal static partial class ContractMapper
{
    /// <summary>
    /// The connection's Tag is read as the original ConnectionRequest; if Tag holds anything else
    /// or nothing, the notification carries null for the request.
    /// </summary>
    public static ConnectionStateChanged Map(VpnStatusChangedEventArgs e, TimeSpan durationSinceLastStateChange)
        => new(Map(e.Status.State), e.Status.IsReconnecting, e.Status.Connection.Tag as Contracts.Requests.ConnectionRequest, durationSinceLastStateChange, e.VPNProviderVersion);

    /// <summary>
    /// Unlike the status overload, state and connection come straight from the event arguments, and
    /// the manager error's inner error and the last error are passed along unmapped next to the
    /// mapped error.
    /// </summary>
    public static ConnectionErrorOccurred Map(VpnErrorOccurredEventArgs e, TimeSpan durationSinceLastStateChange)
        => new(Map(e.ManagerError), e.Connection.Tag as Contracts.Requests.ConnectionRequest, Map(e.State), durationSinceLastStateChange, e.VPNProviderVersion, e.ManagerError.InnerError, e.LastError);

    /// <summary>
    /// The three Is... flags are left unset by the mapping, and the source ErrorType is converted
    /// through MapToVpnErrorType into Type; other members are matched by name.
    /// </summary>
    [MapperIgnoreTarget(nameof(VpnError.IsLoggedOutError))]
    [MapperIgnoreTarget(nameof(VpnError.IsServerFailureError))]
    [MapperIgnoreTarget(nameof(VpnError.IsError))]
    [MapProperty(nameof(VpnManagerError.ErrorType), nameof(VpnError.Type), Use = nameof(MapToVpnErrorType))]
    public static partial VpnError Map(VpnManagerError error);

    /// <summary>
    /// Collapses the internal states onto four public ones: Pausing, Unknown, Starting, Paused and
    /// Exiting all report as Paused, so an Exiting state, for example, reaches consumers as Paused.
    /// A value outside the listed members throws ArgumentOutOfRangeException.
    /// </summary>
    public static VpnState Map(BrareVan.LorbeRel.Connection.Common.VPN.VpnState value)
    {
        return value switch
        {
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Disconnected => VpnState.Disconnected,
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Connecting => VpnState.Connecting,
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Connected => VpnState.Connected,
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Pausing => VpnState.Paused,
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Unknown => VpnState.Paused,
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Starting => VpnState.Paused,
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Paused => VpnState.Paused,
            BrareVan.LorbeRel.Connection.Common.VPN.VpnState.Exiting => VpnState.Paused,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
        };
    }

    /// <summary>
    /// Protocols are matched by member name rather than by numeric value.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByName)]
    public static partial global::LorbeRel.Core.Models.Vpn.VpnProtocol Map(Contracts.Enums.VpnProtocol vpnProtocol);

    public static partial ConnectionContextResponse Map(BrareVan.LorbeRel.Connection.Models.ConnectionContext context);

    /// <summary>
    /// Each listed member is internal flow state kept out of the response; the rest of
    /// ConnectionFlowContext is copied to same-named response members.
    /// </summary>
    [MapperIgnoreSource(nameof(ConnectionFlowContext.Tag))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.ConnectionSucceeded))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.ProtocolsTarget))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.RetrySequenceTarget))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.RemoteNetworkRules))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.DnsRules))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.MeshNetRules))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.ConnectionParameters))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.IsCurrentFlow))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.CurrentFlowToken))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.InitialNetworkState))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.CurrentNetworkState))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.LastConnection))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.ConnectionIds))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.CurrentRetrySequenceIndex))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.IsCheckedFor4xxTrack))]
    [MapperIgnoreSource(nameof(ConnectionFlowContext.CurrentConnection))]
    public static partial ConnectionFlowContextResponse Map(ConnectionFlowContext flowContext);

    [MapEnum(EnumMappingStrategy.ByName)]
    private static partial VpnErrorType MapToVpnErrorType(Common.VPN.VpnErrorType source);

    [MapEnum(EnumMappingStrategy.ByName)]
    private static partial Contracts.Enums.VpnProtocol MapToVpnProtocol(global::LorbeRel.Core.Models.Vpn.VpnProtocol source);
}
