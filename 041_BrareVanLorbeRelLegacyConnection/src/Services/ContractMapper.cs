/*
 * Converts between the service's internal VPN events, states and protocols and the contract types
 * sent to clients, and makes redacted copies of connection requests. Mapperly generates the bodies
 * of the partial methods, matching enum members by name unless an attribute pairs them explicitly.
 * MapWithoutSecrets rebuilds a ConnectionRequest field by field and copies its credentials with
 * the private_key metadata value blanked. The two event methods build notifications, recovering
 * the request from the connection's Tag and translating the state through the VpnState switch.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.LorbeRel.LegacyConnection.Models;
using LorbeRel.Core.Common;
using Riok.Mapperly.Abstractions;
using System.Linq;
using Network = LorbeRel.Core.Models;

namespace BrareVan.LorbeRel.LegacyConnection.Services;

using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using System;

[Mapper(EnumMappingStrategy = EnumMappingStrategy.ByName)]
internal static partial class ContractMapper
{
    /// <summary>
    /// Compared with ordinary case-sensitive equality, so only this exact spelling is blanked.
    /// </summary>
    private const string PrivateKeyMetadataName = "private_key";

    /// <summary>
    /// Builds a new request rather than editing the given one, so the caller's copy keeps its
    /// secrets. Only the properties listed here are copied, so a property added to
    /// ConnectionRequest stays at its default in the redacted copy until it is added below.
    /// </summary>
    public static ConnectionRequest MapWithoutSecrets(ConnectionRequest request)
    {
        return new ConnectionRequest
        {
            ServerName = request.ServerName,
            ServerId = request.ServerId,
            VpnProtocol = request.VpnProtocol,
            ServerCategories = request.ServerCategories,
            ServerCountry = request.ServerCountry,
            ServerCountryId = request.ServerCountryId,
            ServerCountryCode = request.ServerCountryCode,
            ServerCityName = request.ServerCityName,
            ServerCityId = request.ServerCityId,
            ServerCityCode = request.ServerCityCode,
            ServerEntryCountryCode = request.ServerEntryCountryCode,
            ExitNode = request.ExitNode,
            ForceLocalAccessThroughExitNode = request.ForceLocalAccessThroughExitNode,
            DnsHosts = request.DnsHosts,
            WhitelistedDnsHosts = request.WhitelistedDnsHosts,
            ServerIp = request.ServerIp,
            DomainName = request.DomainName,
            ServerDomain = request.ServerDomain,
            ConnectionId = request.ConnectionId,
            ConnectionFlowId = request.ConnectionFlowId,
            VpnCredentials = MapWithoutSecrets(request.VpnCredentials),
            MeshnetOsType = request.MeshnetOsType,
            IsVirtualServer = request.IsVirtualServer,
            UsePostQuantumEncryption = request.UsePostQuantumEncryption,
            ServerPort = request.ServerPort,
        };
    }

    /// <summary>
    /// A null array yields an empty array, and OfType drops null elements. Each remaining
    /// credential is rebuilt with only Protocol and Metadata carried over.
    /// </summary>
    private static Network.Vpn.VpnCredentials[] MapWithoutSecrets(Network.Vpn.VpnCredentials[]? credentials)
    {
        return
            credentials?.OfType<Network.Vpn.VpnCredentials>().Select(x => new Network.Vpn.VpnCredentials
            {
                Protocol = x.Protocol,
                Metadata = MapWithoutSecrets(x.Metadata),
            }).ToArray() ?? [];
    }

    /// <summary>
    /// A null dictionary yields an empty one. ToDictionary always builds a new dictionary, so the
    /// caller's metadata is left untouched.
    /// </summary>
    private static Dictionary<string, string> MapWithoutSecrets(Dictionary<string, string>? values)
    {
        // Only entries whose key is exactly "private_key" get an empty value; every other entry,
        // including keys that differ only in case, passes through unchanged.
        return
            values?.ToDictionary(x => x.Key, x =>
                x.Key == PrivateKeyMetadataName
                    ? string.Empty
                    : x.Value) ?? [];
    }

    /// <summary>
    /// The `as` cast yields a null request when the Tag holds anything other than a
    /// ConnectionRequest. The state goes through Map(VpnState), so an unlisted state throws instead
    /// of producing a notification.
    /// </summary>
    public static ConnectionStateChanged Map(VpnStatusChangedEventArgs e, TimeSpan durationSinceLastStateChange, DateTimeOffset timestamp)
    {
        return new ConnectionStateChanged(
            Map(e.Status.State),
            e.Status.IsReconnecting,
            e.Status.Connection.Tag as ConnectionRequest,
            durationSinceLastStateChange,
            timestamp,
            e.VPNProviderVersion);
    }

    /// <summary>
    /// The manager error is converted by the generated Map(VpnManagerError), while its InnerError
    /// and the event's LastError pass through unconverted alongside it.
    /// </summary>
    public static ConnectionErrorOccurred Map(VpnErrorOccurredEventArgs e, TimeSpan durationSinceLastStateChange)
    {
        return new ConnectionErrorOccurred(
            Map(e.ManagerError),
            e.Connection.Tag as ConnectionRequest,
            Map(e.State),
            durationSinceLastStateChange,
            e.VPNProviderVersion,
            e.ManagerError.InnerError,
            e.LastError);
    }

    /// <summary>
    /// These attributes name the source and target properties explicitly for ErrorType and
    /// ErrorMessage.
    /// </summary>
    [MapProperty(nameof(VpnManagerError.ErrorType), nameof(VpnError.ErrorType))]
    [MapProperty(nameof(VpnManagerError.ErrorMessage), nameof(VpnError.ErrorMessage))]
    public static partial VpnError Map(VpnManagerError error);

    public static Network.Vpn.VpnState Map(VpnState value)
    {
        // Pausing, Paused and Resuming all report as Connected, so callers never see those three
        // states; Initializing, the first step of a connect, reports as Connecting; any other value
        // throws ArgumentOutOfRangeException.
        return value switch
        {
            VpnState.Disconnected => Network.Vpn.VpnState.Disconnected,
            VpnState.RetryLimitReached => Network.Vpn.VpnState.RetryLimitReached,
            VpnState.Connecting => Network.Vpn.VpnState.Connecting,
            VpnState.Initializing => Network.Vpn.VpnState.Connecting,
            VpnState.Connected => Network.Vpn.VpnState.Connected,
            VpnState.Pausing => Network.Vpn.VpnState.Connected,
            VpnState.Paused => Network.Vpn.VpnState.Connected,
            VpnState.Resuming => Network.Vpn.VpnState.Connected,
            VpnState.Disconnecting => Network.Vpn.VpnState.Disconnecting,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null),
        };
    }

    /// <summary>
    /// Explicit pairs are needed because these names differ in spelling or case, which by-name
    /// matching would miss. For example, OpenVpnUdp becomes UDP. Keep this table and
    /// MapToVpnProtocol in step when a protocol is added.
    /// </summary>
    [MapEnumValue(VpnProtocol.Unknown, Network.Vpn.VpnProtocol.Unknown)]
    [MapEnumValue(VpnProtocol.OpenVpnUdp, Network.Vpn.VpnProtocol.UDP)]
    [MapEnumValue(VpnProtocol.OpenVpnTcp, Network.Vpn.VpnProtocol.TCP)]
    [MapEnumValue(VpnProtocol.Valsalia, Network.Vpn.VpnProtocol.ValsaLia)]
    [MapEnumValue(VpnProtocol.Proxy4LegacyTcp, Network.Vpn.VpnProtocol.Proxy4LegacyTCP)]
    [MapEnumValue(VpnProtocol.Proxy4LegacyUdp, Network.Vpn.VpnProtocol.Proxy4LegacyUDP)]
    [MapEnumValue(VpnProtocol.CalroRioQuic, Network.Vpn.VpnProtocol.CalroRioQUIC)]
    [MapEnumValue(VpnProtocol.Proxy4QuicUdp, Network.Vpn.VpnProtocol.Proxy4QuicUDP)]
    public static partial Network.Vpn.VpnProtocol Map(Contracts.Enums.VpnProtocol vpnProtocol);

    /// <summary>
    /// TimeToConnectSteps is paired explicitly, and the remaining properties are matched by name.
    /// </summary>
    [MapProperty(nameof(ConnectionContext.TimeToConnectSteps), nameof(ConnectionContextResponse.TimeToConnectSteps))]
    public static partial ConnectionContextResponse Map(ConnectionContext context);

    /// <summary>
    /// Every property is matched by name between the flow context and its response.
    /// </summary>
    public static partial ConnectionFlowContextResponse Map(ConnectionFlowContext flowContext);

    /// <summary>
    /// Matches members by name, following the class-wide ByName strategy, because no explicit pairs
    /// are given.
    /// </summary>
    private static partial Contracts.Enums.VpnErrorType MapToVpnErrorType(VpnErrorType source);

    /// <summary>
    /// Reverses the pairs on the public protocol mapping, so converting a protocol one way and then
    /// back returns the original member. For example, UDP becomes OpenVpnUdp.
    /// </summary>
    [MapEnumValue(Network.Vpn.VpnProtocol.Unknown, VpnProtocol.Unknown)]
    [MapEnumValue(Network.Vpn.VpnProtocol.UDP, VpnProtocol.OpenVpnUdp)]
    [MapEnumValue(Network.Vpn.VpnProtocol.TCP, VpnProtocol.OpenVpnTcp)]
    [MapEnumValue(Network.Vpn.VpnProtocol.ValsaLia, VpnProtocol.Valsalia)]
    [MapEnumValue(Network.Vpn.VpnProtocol.Proxy4LegacyTCP, VpnProtocol.Proxy4LegacyTcp)]
    [MapEnumValue(Network.Vpn.VpnProtocol.Proxy4LegacyUDP, VpnProtocol.Proxy4LegacyUdp)]
    [MapEnumValue(Network.Vpn.VpnProtocol.CalroRioQUIC, VpnProtocol.CalroRioQuic)]
    [MapEnumValue(Network.Vpn.VpnProtocol.Proxy4QuicUDP, VpnProtocol.Proxy4QuicUdp)]
    private static partial Contracts.Enums.VpnProtocol MapToVpnProtocol(Network.Vpn.VpnProtocol source);
}
