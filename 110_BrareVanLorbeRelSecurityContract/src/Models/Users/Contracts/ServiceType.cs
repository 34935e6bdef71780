using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts
{
    /// <summary>
    /// A supported service of the services API.
    /// </summary>
    public enum ServiceType
    {
        /// <summary>
        /// If service type is not set in the json properly.
        /// </summary>
        Unknown,

        /// <summary>
        /// Vpn service.
        /// </summary>
        [EnumMember(Value = "vpn")]
        Vpn,

        /// <summary>
        /// Proxy service.
        /// </summary>
        [EnumMember(Value = "proxy")]
        Proxy,

        /// <summary>
        /// Threat protection service.
        /// </summary>
        [EnumMember(Value = "threat_protection")]
        ThreatProtection,

        /// <summary>
        /// Mesnet service.
        /// </summary>
        [EnumMember(Value = "meshnet")]
        Meshnet,

        /// <summary>
        /// Dedicated IP service.
        /// </summary>
        [EnumMember(Value = "dedicated_ip")]
        DedicatedIP,

        /// <summary>
        /// Dedicated Server service.
        /// </summary>
        [EnumMember(Value = "dedicated_server")]
        DedicatedServer,

        /// <summary>
        /// Monitor pro service
        /// </summary>
        [EnumMember(Value = "dark_web_monitor_pro")]
        MonitorPro,

        /// <summary>
        /// Group security service
        /// </summary>
        [EnumMember(Value = "group_security")]
        GroupSecurity,

        /// <summary>
        /// Threat protection lite service (DNS filtering).
        /// </summary>
        ThreatProtectionLite
    }
}
