/*
 * Lists the places in the app where a connect, disconnect, reconnect or cancel action can start,
 * such as the command line, jump list, tray, dashboards, map and search. Reconnect intents such as
 * ReconnectIntent carry one of these values as their Origin.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Enums;

public enum ConnectionActionIntentOrigin
{
    /// <summary>
    /// As the first member with no explicit value, Unknown is 0, so it is the value of
    /// default(ConnectionActionIntentOrigin).
    /// </summary>
    Unknown,
    CommandLineQuickConnect,
    CommandLineRecent,
    JumpListQuickConnect,
    JumpListRecent,
    Recent,
    RecentSidePanel,
    RecentTray,
    RecentDashboard,
    SpecialityServer,
    SpecialityServerDashboard,
    Category,
    CategoryDashboard,
    Country,
    CountryDashboard,
    Search,
    SearchDashboard,
    QuickConnect,
    QuickConnectTray,
    QuickConnectStatusBar,
    QuickConnectDashboards,
    Map,
    AutoConnect,
    MeshnetDashboard,
    InvalidToken,
    AutoDisconnector,
    MeshnetDemander,
    MeshnetDeleteDevice,
    Meshnet,
    Pause,
    PasswordReset,
    Logout,
    SettingsTab,
    Cancel,
    TrayDisconnect,
    CommandLineDisconnect,
    CommandLineCancel,
    JumpListCancel,
    JumpListDisconnect,
    Reconnect,
    ServiceVersionMismatch,
    ConnectDeeplink,
    ThreatProtectionLite,
    ErrorDrain,
    UninitializedServiceState,
    MeshnetPeerPause,
    DedicatedIpTokenExpired,
}
