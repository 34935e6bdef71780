/*
 * Translates the app's analytics enums and server details into the types of the library imported
 * as moose.bridalia. Each Cast method is a stateless switch expression over one enum. The methods
 * differ in how they treat a value with no counterpart: optional fields get null, required fields
 * fall back to a default member, and event status, popup type and UI item type throw. The
 * ServerInfo extensions combine several of these casts to build the library's parameter objects.
 * ToApiRequestParams copies the API request fields and adds a host name and a DNS time supplied by
 * the caller. Since nothing is shared between calls, the methods can be called in any order.
 */
using System.ComponentModel;
using MooseByteEnums = moose.bridalia;
using ServerGroup = BrareVan.FendaTo.BridaLia.Enums.ServerGroup;

namespace BrareVan.FendaTo.BridaLia.Internal;

internal static class CastHelpers
{
    /// <summary>
    /// Only User maps to User. App, External, Service and any unlisted value all reach App, through
    /// its own arm or the discard, so the library receives the same trigger for all of them.
    /// Example: EventTrigger.Service (4) yields BridaliaEventTrigger.App.
    /// </summary>
    internal static MooseByteEnums.BridaliaEventTrigger CastEventTrigger(Enums.EventTrigger eventTrigger)
        => eventTrigger switch
        {
            Enums.EventTrigger.User => MooseByteEnums.BridaliaEventTrigger.User,
            Enums.EventTrigger.App => MooseByteEnums.BridaliaEventTrigger.App,
            _ => MooseByteEnums.BridaliaEventTrigger.App
        };

    /// <summary>
    /// Returns null for None, for Recommended and for any value outside the enum. The six concrete
    /// protocols map by name. When ServerInfoToTargetConnectionAdditionalParams calls this, the
    /// null is passed as the protocol argument. Example: Protocol.Webtunnel (7) gives Webtunnel,
    /// and Protocol.Recommended (4) gives null.
    /// </summary>
    internal static MooseByteEnums.BridaliaVpnConnectionProtocolCurrent? CastProtocol(Enums.Protocol protocol)
        => protocol switch
        {
            Enums.Protocol.None or Enums.Protocol.Recommended => null,
            Enums.Protocol.Tcp => MooseByteEnums.BridaliaVpnConnectionProtocolCurrent.Tcp,
            Enums.Protocol.Udp => MooseByteEnums.BridaliaVpnConnectionProtocolCurrent.Udp,
            Enums.Protocol.HttpProxy => MooseByteEnums.BridaliaVpnConnectionProtocolCurrent.HttpProxy,
            Enums.Protocol.HttpsProxy => MooseByteEnums.BridaliaVpnConnectionProtocolCurrent.HttpsProxy,
            Enums.Protocol.Webtunnel => MooseByteEnums.BridaliaVpnConnectionProtocolCurrent.Webtunnel,
            Enums.Protocol.Webtransport => MooseByteEnums.BridaliaVpnConnectionProtocolCurrent.Webtransport,
            _ => null
        };

    /// <summary>
    /// The result is non-nullable, so an unknown value falls back to None instead of throwing.
    /// Example: (OptionalBool)0, which has no member, yields BridaliaOptBool.None.
    /// </summary>
    internal static MooseByteEnums.BridaliaOptBool CastOptionalBool(Enums.OptionalBool optionalBool)
        => optionalBool switch
        {
            Enums.OptionalBool.None => MooseByteEnums.BridaliaOptBool.None,
            Enums.OptionalBool.False => MooseByteEnums.BridaliaOptBool.False,
            Enums.OptionalBool.True => MooseByteEnums.BridaliaOptBool.True,
            _ => MooseByteEnums.BridaliaOptBool.None
        };

    /// <summary>
    /// The only name that differs is CachedServerList, which maps to LocallyCachedServerList. None
    /// and unlisted values give null, so the caller must accept a missing source.
    /// </summary>
    internal static MooseByteEnums.BridaliaServerListSource? CastServerListSource(Enums.ServerListSource serverListSource)
        => serverListSource switch
        {
            Enums.ServerListSource.None => null,
            Enums.ServerListSource.CachedServerList => MooseByteEnums.BridaliaServerListSource.LocallyCachedServerList,
            Enums.ServerListSource.RecommendedByApi => MooseByteEnums.BridaliaServerListSource.RecommendedByApi,
            _ => null
        };

    /// <summary>
    /// Every member except None has a counterpart with the same name. None and out-of-range values
    /// give null, for example (ServerSelectionRule)12. A member that is added to the enum but not
    /// to this switch also becomes null, with no error.
    /// </summary>
    internal static MooseByteEnums.BridaliaServerSelectionRule? CastServerSelectionRule(Enums.ServerSelectionRule serverSelectionRule)
        => serverSelectionRule switch
        {
            Enums.ServerSelectionRule.None => null,
            Enums.ServerSelectionRule.City => MooseByteEnums.BridaliaServerSelectionRule.City,
            Enums.ServerSelectionRule.Country => MooseByteEnums.BridaliaServerSelectionRule.Country,
            Enums.ServerSelectionRule.Recommended => MooseByteEnums.BridaliaServerSelectionRule.Recommended,
            Enums.ServerSelectionRule.Region => MooseByteEnums.BridaliaServerSelectionRule.Region,
            Enums.ServerSelectionRule.SpecialtyServer => MooseByteEnums.BridaliaServerSelectionRule.SpecialtyServer,
            Enums.ServerSelectionRule.SpecificServer => MooseByteEnums.BridaliaServerSelectionRule.SpecificServer,
            Enums.ServerSelectionRule.SpecialtyServerWithCountry => MooseByteEnums.BridaliaServerSelectionRule.SpecialtyServerWithCountry,
            Enums.ServerSelectionRule.SpecialtyServerWithRegion => MooseByteEnums.BridaliaServerSelectionRule.SpecialtyServerWithRegion,
            Enums.ServerSelectionRule.SpecialtyServerWithSpecificServer => MooseByteEnums.BridaliaServerSelectionRule.SpecialtyServerWithSpecificServer,
            Enums.ServerSelectionRule.SpecificServerInACountry => MooseByteEnums.BridaliaServerSelectionRule.SpecificServerInACountry,
            _ => null
        };

    /// <summary>
    /// None and Recommended map to null. The Melranex names map to target members with different
    /// names, so keep these pairs in step when either enum changes.
    /// </summary>
    internal static MooseByteEnums.BridaliaVpnConnectionTechnologyCurrent? CastConnectionTechnology(Enums.Technology technology)
        => technology switch
        {
            Enums.Technology.None or Enums.Technology.Recommended => null,
            Enums.Technology.ValsaLia => MooseByteEnums.BridaliaVpnConnectionTechnologyCurrent.Valsalia,
            Enums.Technology.Ikev2 => MooseByteEnums.BridaliaVpnConnectionTechnologyCurrent.Ikev2,
            Enums.Technology.Openvpn => MooseByteEnums.BridaliaVpnConnectionTechnologyCurrent.Openvpn,
            Enums.Technology.Skylark => MooseByteEnums.BridaliaVpnConnectionTechnologyCurrent.Skylark,
            Enums.Technology.CalroRio => MooseByteEnums.BridaliaVpnConnectionTechnologyCurrent.Calrorio,
            Enums.Technology.ValsaLiaPq => MooseByteEnums.BridaliaVpnConnectionTechnologyCurrent.ValsaliaPq,
            _ => null
        };

    /// <summary>
    /// Thirteen triggers map by name, and None and out-of-range values give null. Example:
    /// ConnectionTrigger.Retry (4) gives BridaliaVpnConnectionTrigger.Retry, while
    /// (ConnectionTrigger)0 gives null. ServerInfoToConnectionParams sends the result on as the
    /// trigger argument.
    /// </summary>
    internal static MooseByteEnums.BridaliaVpnConnectionTrigger? CastConnectionTrigger(Enums.ConnectionTrigger connectionTrigger)
        => connectionTrigger switch
        {
            Enums.ConnectionTrigger.None => null,
            Enums.ConnectionTrigger.AfterSnooze => MooseByteEnums.BridaliaVpnConnectionTrigger.AfterSnooze,
            Enums.ConnectionTrigger.AutoConnectUserSetting => MooseByteEnums.BridaliaVpnConnectionTrigger.AutoConnectUserSetting,
            Enums.ConnectionTrigger.Retry => MooseByteEnums.BridaliaVpnConnectionTrigger.Retry,
            Enums.ConnectionTrigger.KeepAlive => MooseByteEnums.BridaliaVpnConnectionTrigger.KeepAlive,
            Enums.ConnectionTrigger.AfterMeshnetDisconnected => MooseByteEnums.BridaliaVpnConnectionTrigger.AfterMeshnetDisconnected,
            Enums.ConnectionTrigger.RetryAfterNoNet => MooseByteEnums.BridaliaVpnConnectionTrigger.RetryAfterNoNet,
            Enums.ConnectionTrigger.ConfigChange => MooseByteEnums.BridaliaVpnConnectionTrigger.ConfigChange,
            Enums.ConnectionTrigger.NetworkChange => MooseByteEnums.BridaliaVpnConnectionTrigger.NetworkChange,
            Enums.ConnectionTrigger.ServerChange => MooseByteEnums.BridaliaVpnConnectionTrigger.ServerChange,
            Enums.ConnectionTrigger.Pause => MooseByteEnums.BridaliaVpnConnectionTrigger.Pause,
            Enums.ConnectionTrigger.RetryAfterBrokenTunnel => MooseByteEnums.BridaliaVpnConnectionTrigger.RetryAfterBrokenTunnel,
            Enums.ConnectionTrigger.ServerMaintenance => MooseByteEnums.BridaliaVpnConnectionTrigger.ServerMaintenance,
            Enums.ConnectionTrigger.RetrySequential => MooseByteEnums.BridaliaVpnConnectionTrigger.RetrySequential,
            _ => null
        };

    /// <summary>
    /// Only Physical and Virtual produce a value. None has its own null arm, and the discard would
    /// give null for it anyway, so removing either arm leaves the result unchanged.
    /// </summary>
    internal static MooseByteEnums.BridaliaServerType? CastServerType(Enums.ServerType serverType)
        => serverType switch
        {
            Enums.ServerType.Virtual => MooseByteEnums.BridaliaServerType.Virtual,
            Enums.ServerType.Physical => MooseByteEnums.BridaliaServerType.Physical,
            Enums.ServerType.None => null,
            _ => null
        };

    /// <summary>
    /// None has no arm and reaches the discard, so None and any unlisted value give null. The seven
    /// real groups map by name, for example ServerGroup.P2p (6) gives BridaliaServerGroup.P2p.
    /// </summary>
    internal static MooseByteEnums.BridaliaServerGroup? CastServerGroup(ServerGroup serverGroup)
        => serverGroup switch
        {
            ServerGroup.DedicatedIp => MooseByteEnums.BridaliaServerGroup.DedicatedIp,
            ServerGroup.DedicatedServer => MooseByteEnums.BridaliaServerGroup.DedicatedServer,
            ServerGroup.DoubleVpn => MooseByteEnums.BridaliaServerGroup.DoubleVpn,
            ServerGroup.Obfuscated => MooseByteEnums.BridaliaServerGroup.Obfuscated,
            ServerGroup.OnionOverVpn => MooseByteEnums.BridaliaServerGroup.OnionOverVpn,
            ServerGroup.P2p => MooseByteEnums.BridaliaServerGroup.P2p,
            ServerGroup.Standard => MooseByteEnums.BridaliaServerGroup.Standard,
            _ => null
        };

    /// <summary>
    /// The result is non-nullable, so an unknown value falls back to Essential instead of throwing
    /// or returning null. Example: (ConsentLevel)7 gives BridaliaConsentLevel.Essential, and
    /// ConsentLevel.All (1) gives All.
    /// </summary>
    internal static MooseByteEnums.BridaliaConsentLevel CastConsentLevel(Enums.ConsentLevel consentLevel)
        => consentLevel switch
        {
            Enums.ConsentLevel.Advertising => MooseByteEnums.BridaliaConsentLevel.Advertising,
            Enums.ConsentLevel.All => MooseByteEnums.BridaliaConsentLevel.All,
            Enums.ConsentLevel.Analytics => MooseByteEnums.BridaliaConsentLevel.Analytics,
            Enums.ConsentLevel.Essential => MooseByteEnums.BridaliaConsentLevel.Essential,
            _ => MooseByteEnums.BridaliaConsentLevel.Essential
        };

    /// <summary>
    /// Unlike most casts here, an unlisted value throws InvalidEnumArgumentException, so any new
    /// EventStatus member must get an arm here before callers use it. The FailDueTo members map to
    /// library members named FailureDueTo.
    /// </summary>
    internal static MooseByteEnums.BridaliaEventStatus CastEventStatus(Enums.EventStatus eventStatus)
        => eventStatus switch
        {
            Enums.EventStatus.Attempt => MooseByteEnums.BridaliaEventStatus.Attempt,
            Enums.EventStatus.Success => MooseByteEnums.BridaliaEventStatus.Success,
            Enums.EventStatus.FailDueToUserInterrupt => MooseByteEnums.BridaliaEventStatus.FailureDueToUserInterrupt,
            Enums.EventStatus.FailDueToRunTimeException => MooseByteEnums.BridaliaEventStatus.FailureDueToRuntimeException,
            Enums.EventStatus.Intent => MooseByteEnums.BridaliaEventStatus.Intent,
            _ => throw new InvalidEnumArgumentException()
        };

    /// <summary>
    /// Only InApp and External are accepted. Anything else throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal static MooseByteEnums.BridaliaNotificationCategory CastPopupType(Core.Enums.PopupType type)
        => type switch
        {
            Core.Enums.PopupType.InApp => MooseByteEnums.BridaliaNotificationCategory.InApp,
            Core.Enums.PopupType.External => MooseByteEnums.BridaliaNotificationCategory.Push,

            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };

    /// <summary>
    /// The nine shared UI kinds map by name. Any value not listed, including a new UIItemType
    /// member, throws ArgumentOutOfRangeException, so every addition to that enum needs an arm
    /// here.
    /// </summary>
    internal static MooseByteEnums.BridaliaUserInterfaceItemType CastUiItemType(Core.Enums.UIItemType type)
        => type switch
        {
            Core.Enums.UIItemType.Button => MooseByteEnums.BridaliaUserInterfaceItemType.Button,
            Core.Enums.UIItemType.CheckBox => MooseByteEnums.BridaliaUserInterfaceItemType.CheckBox,
            Core.Enums.UIItemType.RadioButton => MooseByteEnums.BridaliaUserInterfaceItemType.RadioButton,
            Core.Enums.UIItemType.Switch => MooseByteEnums.BridaliaUserInterfaceItemType.Switch,
            Core.Enums.UIItemType.Slider => MooseByteEnums.BridaliaUserInterfaceItemType.Slider,
            Core.Enums.UIItemType.TextBox => MooseByteEnums.BridaliaUserInterfaceItemType.TextBox,
            Core.Enums.UIItemType.Dropdown => MooseByteEnums.BridaliaUserInterfaceItemType.Dropdown,
            Core.Enums.UIItemType.TabOrScreen => MooseByteEnums.BridaliaUserInterfaceItemType.TabOrScreen,
            Core.Enums.UIItemType.Hyperlink => MooseByteEnums.BridaliaUserInterfaceItemType.Hyperlink,
            // The shell's tabs, side bar and dialogs (049, 054, 026) are screens to the library; "None" is a plain button.
            Core.Enums.UIItemType.ControlsDashboard or Core.Enums.UIItemType.MyProtectionMenu or Core.Enums.UIItemType.sideBar
                or Core.Enums.UIItemType.DialogWindow => MooseByteEnums.BridaliaUserInterfaceItemType.TabOrScreen,
            Core.Enums.UIItemType.None => MooseByteEnums.BridaliaUserInterfaceItemType.Button,

            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };

    /// <summary>
    /// Builds TargetConnectionParams from the ServerInfo's list source, selection rule and server
    /// type, and any of these may become null through its cast. The arguments are positional, so
    /// their order must match the library constructor.
    /// </summary>
    internal static moose.bridalia.TargetConnectionParams ServerInfoToTargetConnectionParams(this ServerInfo serverInfo)
        => new(
            CastServerListSource(serverInfo.ServerListSource),
            CastServerSelectionRule(serverInfo.ServerSelectionRule),
            CastServerType(serverInfo.ServerType));

    /// <summary>
    /// Passes protocol, city, country, domain, group and technology in that order. The three
    /// strings pass through unchanged. The enum fields go through casts that give null for None,
    /// for Recommended in the case of protocol and technology, or for unknown values.
    /// </summary>
    internal static moose.bridalia.TargetConnectionAdditionalParams ServerInfoToTargetConnectionAdditionalParams(
        this ServerInfo serverInfo)
        => new(
            CastProtocol(serverInfo.Protocol),
            serverInfo.City,
            serverInfo.Country,
            serverInfo.Domain,
            CastServerGroup(serverInfo.Group),
            CastConnectionTechnology(serverInfo.Technology));

    /// <summary>
    /// Pairs the caller's funnel string, which may be null, with the cast connection trigger. A
    /// ConnectionTrigger of None therefore sends a null trigger next to whatever funnel was given.
    /// </summary>
    internal static moose.bridalia.ConnectionParams ServerInfoToConnectionParams(this ServerInfo serverInfo,
        string? connectionFunnel)
        => new(connectionFunnel, CastConnectionTrigger(serverInfo.ConnectionTrigger));

    /// <summary>
    /// Puts the caller's host name and DNS resolution time first. It then copies the seven fields
    /// of ApiRequestParameters unchanged, in the order the constructor expects. Nothing is cast or
    /// checked here.
    /// </summary>
    internal static moose.bridalia.ApiRequestParams ToApiRequestParams(this Models.ApiRequestParameters apiRequestParameters,
        string apiHostName,
        int dnsResolutionTime)
        => new(apiHostName, dnsResolutionTime, apiRequestParameters.Limits, apiRequestParameters.Offset, apiRequestParameters.RequestFields, apiRequestParameters.RequestFilters, apiRequestParameters.ResponseCode, apiRequestParameters.ResponseSummary, apiRequestParameters.TransferProtocol);
}
