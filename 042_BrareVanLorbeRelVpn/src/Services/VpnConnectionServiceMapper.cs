/*
 * Translates between the legacy connection contracts and the Vpn contract models, in both
 * directions. Outgoing, VpnConnectionSettings plus the two Guids become a ConnectionRequest.
 * Incoming, the request carried by each state or error notification is rebuilt into a
 * ServerDescription and wrapped in the matching event args. The class is a Mapperly mapper: the
 * partial enum methods get their bodies generated from the attributes, and the hand-written
 * methods call them for every protocol and error-type conversion. Because
 * ThrowOnMappingNullMismatch is on, the generated methods throw instead of passing a null through
 * to a non-nullable target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using BrareVan.UI.Localization.Extensions;
using Riok.Mapperly.Abstractions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using LorbeRel.Core.Extensions;

namespace BrareVan.LorbeRel.Vpn.Services;

[Mapper(ThrowOnMappingNullMismatch = true, EnumMappingStrategy = EnumMappingStrategy.ByName)]
internal static partial class VpnConnectionServiceMapper
{
    /// <summary>
    /// Only the error type needs converting, through the generated MapToVpnErrorType; the message
    /// is copied as is.
    /// </summary>
    public static VpnError Map(LegacyConnection.Contracts.Models.VpnError vpnError)
    {
        return new VpnError(MapToVpnErrorType(vpnError.ErrorType), vpnError.ErrorMessage);
    }
    
    /// <summary>
    /// The request in notification.Connection is used twice: once rebuilt into a ServerDescription
    /// by Map(ConnectionRequest), and once read directly for its connection id and flow id. Those
    /// ids are therefore the ones that Map(VpnConnectionSettings, Guid, Guid) wrote into the
    /// request.
    /// </summary>
    public static ConnectionStateChangedArgs Map(ConnectionStateChanged notification)
    {
        return new ConnectionStateChangedArgs(
            Map(notification.Connection), notification.Connection.ConnectionId, notification.Connection.ConnectionFlowId,
            notification.State, notification.IsReconnecting, notification.VpnConnectionDuration, notification.Timestamp,
            notification.VPNProviderVersion);
    }
    
    /// <summary>
    /// Built like the state-changed args, with the legacy error converted by Map(VpnError) first;
    /// InnerError and LastError are passed through unconverted.
    /// </summary>
    public static ConnectionErrorOccurredArgs Map(ConnectionErrorOccurred notification)
    {
        return new ConnectionErrorOccurredArgs(
            Map(notification.Error), Map(notification.Connection), notification.Connection.ConnectionId,
            notification.Connection.ConnectionFlowId, notification.State, notification.VpnConnectionDuration,
            notification.VPNProviderVersion, notification.InnerError, notification.LastError);
    }

    /// <summary>
    /// Rebuilds a ServerDescription from nothing but the fields the request carries. The port
    /// dictionary therefore has exactly one entry, keyed by the converted protocol. For example, a
    /// StealthTcp request with ServerPort 443 yields { StealthTcp: 443 }. The protocol list in the
    /// metadata likewise holds only that one protocol. Categories come back through MapCategories,
    /// which reverses the ToString used when the request was built.
    /// </summary>
    public static ServerDescription Map(ConnectionRequest request)
    {
        return new ServerDescription(
            new ServerConnectRelatedInfo(request.ServerId, request.ServerName, request.ServerIp, request.DomainName,
                request.VpnCredentials, new Dictionary<VpnProtocol, int?>()
                {
                    { Map(request.VpnProtocol), request.ServerPort },
                },
                request.ExitNode,
                request.ForceLocalAccessThroughExitNode,
                request.MeshnetOsType, Map(request.VpnProtocol), request.UsePostQuantumEncryption, ServerNumberExtractor.ExtractServerNumber(request.ServerName)), 
            new MetaData(
                request.ServerCountry, request.ServerCountryId, request.ServerCountryCode, MapCategories(request.ServerCategories), 
                0, new Coordinates(0, 0), request.ServerCityName, request.ServerCityId, string.Empty,
                new[] { Map(request.VpnProtocol) }, request.IsVirtualServer, null, null, 
                request.ServerCityCode, request.ServerEntryCountryCode));
    }

    /// <summary>
    /// Flattens the settings into the request sent to the legacy connection layer. The two ids are
    /// supplied by the caller, and the notifications handled above read them back.
    /// </summary>
    public static ConnectionRequest Map(VpnConnectionSettings vpnConnectionSettings, Guid connectionId, Guid connectionFlowId)
    {
        // Both ServerDomain and DomainName below take their value from
        // ServerConnectRelatedInfo.PublicKey.
        var serverDescription = vpnConnectionSettings.ServerDescription;
        // Null city and entry-country codes become empty strings. ServerPort is looked up by the
        // settings' protocol with GetValueOrDefault, so a protocol missing from the dictionary
        // yields the dictionary's default value rather than an exception. The password is turned
        // into a plain string by ToUnsecureString.
        return new ConnectionRequest()
        {
            DnsHosts = vpnConnectionSettings.DnsHosts,
            WhitelistedDnsHosts = vpnConnectionSettings.WhitelistedDnsHosts,
            ServerCategories = serverDescription.MetaData.Categories.SelectToArray(x => x.ToString()),
            ServerCountry = serverDescription.MetaData.CountryName,
            ServerCountryCode = serverDescription.MetaData.CountryCode,
            ServerCountryId = serverDescription.MetaData.CountryId,
            ServerCityName = serverDescription.MetaData.CityName,
            ServerCityId = serverDescription.MetaData.CityId,
            ServerCityCode = serverDescription.MetaData.CityCode ?? string.Empty,
            ServerEntryCountryCode = serverDescription.MetaData.EntryCountryCode ?? string.Empty,
            ServerDomain = serverDescription.ServerConnectRelatedInfo.PublicKey,
            ServerIp = serverDescription.ServerConnectRelatedInfo.Ip,
            DomainName = serverDescription.ServerConnectRelatedInfo.PublicKey,
            ServerId = serverDescription.ServerConnectRelatedInfo.Id,
            ServerName = serverDescription.ServerConnectRelatedInfo.Name,
            UserName = vpnConnectionSettings.UserName,
            Password = vpnConnectionSettings.Password.ToUnsecureString(),
            VpnProtocol = Map(vpnConnectionSettings.VpnProtocol),
            ConnectionId = connectionId,
            ConnectionFlowId = connectionFlowId,
            VpnCredentials = vpnConnectionSettings.VpnConnectionCredentials,
            ExitNode = serverDescription.ServerConnectRelatedInfo.IsExitNode,
            ForceLocalAccessThroughExitNode = serverDescription.ServerConnectRelatedInfo.ForceLocalAccessThroughExitNode,
            MeshnetOsType = serverDescription.ServerConnectRelatedInfo.MeshnetOsType,
            IsVirtualServer = serverDescription.MetaData.IsVirtualServer,
            UsePostQuantumEncryption = vpnConnectionSettings.ServerDescription.ServerConnectRelatedInfo.IsUsingPostQuantumEncryption,
            ServerPort = serverDescription.ServerConnectRelatedInfo.ProtocolPortDictionary.GetValueOrDefault(vpnConnectionSettings.VpnProtocol)
        };

    }
    
    /// <summary>
    /// Converts each category string into a ServerGroup by matching the enum's value name via
    /// GetEnumValueByValueName. This is the inverse of the ToString call in the request mapping, so
    /// category names survive a round trip.
    /// </summary>
    internal static ServerGroup[] MapCategories(IEnumerable<string> connectionServerCategories) =>
        connectionServerCategories.Select(connectionServerCategory => connectionServerCategory
            .GetEnumValueByValueName<ServerGroup>()).SafeToArray();

    /// <summary>
    /// The class-level strategy maps members by name, and these attributes pin each protocol pair
    /// explicitly on top of it. A protocol added to either enum must also be added here and to the
    /// reverse mapping below, or the two directions drift apart.
    /// </summary>
    [MapEnumValue(VpnProtocol.OpenVpnUdp, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.OpenVpnUdp)]
    [MapEnumValue(VpnProtocol.OpenVpnTcp, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.OpenVpnTcp)]
    [MapEnumValue(VpnProtocol.ValsaLia, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.ValsaLia)]
    [MapEnumValue(VpnProtocol.Nat, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.Nat)]
    [MapEnumValue(VpnProtocol.Proxy, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.Proxy)]
    [MapEnumValue(VpnProtocol.ProxyTcp, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.ProxyTcp)]
    [MapEnumValue(VpnProtocol.ProxyUdp, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.ProxyUdp)]
    [MapEnumValue(VpnProtocol.StealthTcp, global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.StealthTcp)]
    public static partial BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol Map(VpnProtocol vpnProtocol);

    /// <summary>
    /// Reverse of the mapping above. Keeping the two attribute lists mirrored is what lets a
    /// protocol go out in a request and come back unchanged in a notification.
    /// </summary>
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.OpenVpnUdp, VpnProtocol.OpenVpnUdp)]
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.OpenVpnTcp, VpnProtocol.OpenVpnTcp)]
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.ValsaLia, VpnProtocol.ValsaLia)]
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.Nat, VpnProtocol.Nat)]
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.Proxy, VpnProtocol.Proxy)]
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.ProxyTcp, VpnProtocol.ProxyTcp)]
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.ProxyUdp, VpnProtocol.ProxyUdp)]
    [MapEnumValue(global::BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol.StealthTcp, VpnProtocol.StealthTcp)]
    public static partial VpnProtocol Map(BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol vpnProtocol);

    /// <summary>
    /// The value of the enum value 'InvalidCredentials' is changed from 1 to 0.
    /// Attribute MapValue not used since the source enum contains all target enum members and is extended.
    /// <para>
    /// Source enum values 'LegacyConnection.Contracts.Enums.VpnErrorType' differ from the target enum values 'Vpn.Contracts.Enums.VpnErrorType'.
    /// </para>
    /// </summary>
    private static partial VpnErrorType MapToVpnErrorType(BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnErrorType source);
}
