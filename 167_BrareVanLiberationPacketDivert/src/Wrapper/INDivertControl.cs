/*
 * Declares the low-level driver surface. It covers driver acquire and release, start and stop,
 * configuration load and save, and transactions. It also exposes the same feature toggles as
 * IPacketDivertManager in raw form, and group management keyed by Guid. Adapters are passed as
 * long LUID arrays, which GetAdapterLuidArray returns for an adapter name. Whitelisted addresses
 * are passed as uint arrays.
 */
using System;
using BrareVan.Liberation.PacketDivert.Models;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    public interface INDivertControl
    {
        long[] GetAdapterLuidArray(string adapterName);

        void AcquireDriver();

        void ReleaseDriver();

        void DriverStart();

        void DriverStop();

        void LoadConfiguration();

        void SaveConfiguration();

        void GroupReset();

        void LocalNetworkBlockEnable();

        void LocalNetworkBlockDisable();

        void BeginTransaction();

        void AbortTransaction();

        void CommitTransaction();

        void DisableInternetKillSwitch();

        /// <summary>
        /// Whitelisted IPs are uint values, 32 bits each, so IPv6 addresses have no representation
        /// in this signature; the same holds for the leak block and meshnet calls.
        /// </summary>
        void EnableInternetKillSwitch(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections);

        void EnableLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections);

        void DisableLeakBlock();

        bool IsLeakBlockEnabled();

        void EnableTemporaryLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections);

        void DisableTemporaryLeakBlock();

        bool IsTemporaryLeakBlockEnabled();

        void MeshnetLayersEnable(long[] adapterLuids, uint[] whitelistedIps);

        void MeshnetLayersDisable();

        bool IsMeshnetLayersEnabled();

        void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable);

        void ThreatProtectionFirewallWhitelistRuleDisable();

        bool IsThreatProtectionFirewallWhitelistRuleEnabled();

        /// <summary>
        /// Spelled Killswitch here, while IPacketDivertManager uses IsInternetKillSwitchEnabled.
        /// </summary>
        bool IsInternetKillswitchEnabled();

        /// <summary>
        /// Both bind addresses are passed by ref, so the callee may read and write them in place.
        /// The mode is reduced to a single bool.
        /// </summary>
        void SplitEnable(ref NDivertBindAddress splitAddress, ref NDivertBindAddress defaultAddress, bool splitForApps, NDivertPathArgs[] splitApps, NDivertPathArgs[] whitelistedApps);

        void SplitDisable();

        bool IsSplitEnabled();

        bool IsLocalNetworkBlockEnabled();

        NDivertVersionInfo AcquireVersionInfo();

        Guid GroupCreate();

        void GroupDestroy(Guid groupToDeleteId);

        Guid GroupGetDefaultHandle();

        void GroupAddExecutable(Guid groupHandleId, string pathToExecutable);

        void GroupAddExecutableWithCommandline(Guid groupHandleId, string pathToExecutable, string commandLine);

        void GroupDelExecutable(Guid groupHandleId, string pathToExecutable);

        /// <summary>
        /// The returned list carries an unmanaged pointer and a length; ReleaseGroupList is the
        /// call that takes it back.
        /// </summary>
        NDivertGroupHandleList GroupAcquireGroupList();

        void ReleaseGroupList(NDivertGroupHandleList groupHandleList);

        NDivertGroupRule GroupGetRule(Guid groupHandleId);

        void GroupSetRule(Guid groupHandleId, NDivertGroupRule groupRule);

        /// <summary>
        /// Unlike GroupGetRule, this call also takes a rule value alongside the group Guid.
        /// </summary>
        NDivertGroupRule GetRule(Guid groupHandleId, NDivertGroupRule groupRule);

        /// <summary>
        /// Group weight is a byte, while sublayer weight is a short and is set without a group
        /// handle.
        /// </summary>
        void GroupSetWeight(Guid groupHandleId, byte weight);

        byte GroupGetWeight(Guid groupHandleId);

        void SublayerSetWeight(short weight);

        bool IsNDivertInitialized();

        void EnsurePacketDivertDriverRunning(bool forceRestartService);

        void StopPacketDivertDriver();
    }
}
