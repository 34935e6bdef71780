/*
 * Holds the string keys for stored event state such as login, service status, connection status,
 * auto-connect and Threat Protection Lite.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.States
{
    public static class EventsStateKeys
    {
        /// <summary>
        /// Const values are copied into calling assemblies when they compile, so changing a key
        /// needs every dependent assembly to be rebuilt.
        /// </summary>
        public const string VpnUserIsLoggedIn = "user.isloggedin";
        public const string VpnServiceStatus = "svc.status";
        public const string VpnConnectionStatus = "vpn.connection.status";
        public const string VpnConnectionLastStatusChange = "vpn.connection.laststatuschange";
        public const string VpnAutoConnect = "vpn.autoconnect";
        public const string ThreatProtectionLiteEnabled = "threatprotection.lite.enabled";
    }
}
