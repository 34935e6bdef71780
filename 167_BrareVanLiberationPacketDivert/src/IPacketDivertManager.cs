/*
 * Declares the high-level contract for a packet divert driver. It pairs lifecycle calls
 * (initialize, version, restart, stop, deinitialize) with enable, disable and query calls for each
 * filtering feature. Callers pass managed values such as executable paths, interface names and
 * IPAddress arrays. The lower-level INDivertControl, by contrast, takes LUID and uint arrays.
 */
using System.Collections.Generic;
using System.Net;
using BrareVan.Liberation.PacketDivert.Models;

namespace BrareVan.Liberation.PacketDivert
{
    public interface IPacketDivertManager
    {
        void Initialize();

        string GetVersion();

        void EnableSplitTunneling(SplitTunnelingSettings splitTunnelingSettings);

        void DisableSplitTunneling();

        void RestartPacketDivertDriver();

        void StopPacketDivertDriver();

        void Deinitialize();

        void LocalNetworkBlockDisable();

        void LocalNetworkBlockEnable();

        bool IsLocalNetworkBlockEnabled();

        void DisableInternetKillSwitch();

        /// <summary>
        /// Kill switch, leak block and temporary leak block share one parameter shape: the
        /// executables, interface names and IP addresses to whitelist, plus an incoming-connection
        /// flag that defaults to false.
        /// </summary>
        void EnableInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);

        /// <summary>
        /// Takes exactly the arguments of EnableInternetKillSwitch, so a caller holding the current
        /// whitelist can pass it again unchanged.
        /// </summary>
        void ReapplyInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);

        bool IsInternetKillSwitchEnabled();

        void EnableLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);

        void DisableLeakBlock();

        void ReapplyLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);

        bool IsLeakBlockEnabled();

        /// <summary>
        /// Temporary leak block has enable, disable and query, but no reapply call, unlike the kill
        /// switch and leak block.
        /// </summary>
        void EnableTemporaryLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);

        void DisableTemporaryLeakBlock();

        bool IsTemporaryLeakBlockEnabled();

        /// <summary>
        /// Meshnet layers take a single interface name rather than a collection, and have no
        /// incoming-connection flag.
        /// </summary>
        void MeshnetLayersEnable(string whitelistedInterface, IPAddress[] whitelistedIps);

        void MeshnetLayersDisable();

        void MeshnetLayersReapply(string whitelistedInterface, IPAddress[] whitelistedIps);

        bool IsMeshnetLayersEnabled();

        /// <summary>
        /// Only one executable path is passed, and the disable call takes none, so the rule is
        /// addressed as one unit.
        /// </summary>
        void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable);

        void ThreatProtectionFirewallWhitelistRuleDisable();

        bool IsThreatProtectionFirewallWhitelistRuleEnabled();
    }
}
