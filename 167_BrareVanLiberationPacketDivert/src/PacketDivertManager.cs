/*
 * Runs every call into the divert driver control under one static lock, and wraps the changes to
 * split tunneling, the internet kill switch, leak blocks, meshnet layers, threat protection
 * whitelisting and local network blocking in driver transactions. Most changes go through
 * ExecuteInTransaction, which begins a transaction, runs the step, then commits. On an error it
 * aborts, logs and rethrows, except for a system-shutdown NDivertException, which it ignores. Most
 * enable methods first disable a matching rule set that is already on, so calling them again
 * replaces the earlier settings; the Reapply methods rely on this. Most operations end with
 * Deinitialize, which releases the driver only when the configuration asks for release after every
 * action.
 */
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Liberation.OS.Processing;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.PacketDivert.Models;
using BrareVan.Liberation.PacketDivert.Wrapper;
using BrareVan.Liberation.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace BrareVan.Liberation.PacketDivert
{
    public class PacketDivertManager : IPacketDivertManager
    {
        /// <summary>
        /// Every driver call in this class goes through this field and runs with _instanceLock
        /// held.
        /// </summary>
        private readonly INDivertControl _nDivertControl;
        private readonly ILogger _log;
        /// <summary>
        /// Read once at construction; when true, Deinitialize releases the driver after each
        /// operation, otherwise the driver stays acquired between calls.
        /// </summary>
        private readonly bool _releaseDriverAfterEveryAction;

        /// <summary>
        /// Static, so one lock guards all instances in the process; Monitor locks are reentrant,
        /// which lets Initialize call GetVersion and every locked method call Deinitialize without
        /// deadlocking.
        /// </summary>
        private static readonly object _instanceLock = new object();

        public PacketDivertManager(ILogger<PacketDivertManager> log,
            IPacketDivertManagerConfiguration packetDivertManagerConfiguration,
            INDivertControl nDivertControl)
        {
            _log = log;
            _releaseDriverAfterEveryAction = packetDivertManagerConfiguration.ReleaseDriverAfterEveryAction;
            _nDivertControl = nDivertControl;
        }

        /// <summary>
        /// Logs process bitness and assembly version, then the driver version via GetVersion, which
        /// also runs Deinitialize before returning.
        /// </summary>
        public void Initialize()
        {
            lock (_instanceLock)
            {
                _log.LogInformation(
                    "Initialize. Is 64bit process: {is64bit}. Assembly version: {assemblyVersion}",
                    Environment.Is64BitProcess, typeof(PacketDivertManager).Assembly.GetName().Version);
                _log.LogInformation(
                    "SplitTunneling driver version: {version}", GetVersion());
            }
        }

        /// <summary>
        /// Formats both version records into two lines joined by CRLF; for example sys version
        /// 1.2.3 and ABI 4.5 give "Sys Version: 1.2.3" and "ABI version: 4.5" on separate lines.
        /// Deinitialize runs only after AcquireVersionInfo returns, since there is no finally here.
        /// </summary>
        public string GetVersion()
        {
            lock (_instanceLock)
            {
                _log.LogInformation($"Getting NDivert driver version");
                var versionInfo = _nDivertControl.AcquireVersionInfo();
                var driverVersion = $"Sys Version: {versionInfo.SysVersion.Major}.{versionInfo.SysVersion.Minor}.{versionInfo.SysVersion.Build}\r\n" +
                                    $"ABI version: {versionInfo.AbiVersion.Major}.{versionInfo.AbiVersion.Minor}";
                Deinitialize();
                return driverVersion;
            }
        }

        /// <summary>
        /// The whole sequence runs in one transaction: an active split is disabled, both address
        /// configurations and both app lists are converted to driver types, and the mode becomes
        /// the invert flag passed to SplitEnable.
        /// </summary>
        public void EnableSplitTunneling(SplitTunnelingSettings splitTunnelingSettings)
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("EnableSplitTunneling {mode} start", splitTunnelingSettings.SplitTunnelingMode);

                // Turning an active split off first keeps SplitEnable from being called on top of
                // an existing split.
                if (_nDivertControl.IsSplitEnabled())
                {
                    _nDivertControl.SplitDisable();
                }

                var vpnIpAddressConfiguration =
                    NDivertBindAddress.Create(splitTunnelingSettings.VpnIpAddressConfiguration);
                var localIpAddressConfiguration =
                    NDivertBindAddress.Create(splitTunnelingSettings.LocalIpAddressConfiguration);

                // Only path and startup arguments are kept for each app; an empty list yields an
                // empty array.
                var appList = splitTunnelingSettings.AppList
                    .Select(x => new NDivertPathArgs(x.Path, x.StartupArgs)).ToArray();

                var whitelistedApps = splitTunnelingSettings.WhitelistedApps
                    .Select(x => new NDivertPathArgs(x.Path, x.StartupArgs)).ToArray();

                // Runs after SplitDisable, so an unknown mode throws inside the transaction and
                // ExecuteInTransaction aborts it, logs and rethrows.
                var invert = SplitTunnelingModeToBoolConverter(splitTunnelingSettings.SplitTunnelingMode);

                _nDivertControl.SplitEnable(ref localIpAddressConfiguration, ref vpnIpAddressConfiguration, invert,
                    appList, whitelistedApps);

                _log.LogInformation($"EnableSplitTunneling finished");
            }, "Failed to enable SplitTunneling");
        }

        /// <summary>
        /// Repeats the ExecuteInTransaction pattern inline: a system-shutdown NDivertException is
        /// swallowed without abort or log, any other exception aborts the transaction and is
        /// rethrown, and the driver is released in finally either way.
        /// </summary>
        public void DisableSplitTunneling()
        {
            lock (_instanceLock)
            {
                try
                {
                    _nDivertControl.BeginTransaction();

                    _log.LogInformation($"DisableSplitTunneling SplitDisable");
                    _nDivertControl.SplitDisable();

                    _nDivertControl.CommitTransaction();

                    _log.LogInformation($"SplitTunneling successfully disabled");
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                }
                catch (Exception e)
                {
                    _nDivertControl.AbortTransaction();
                    _log.LogError(e, "Failed to disable SplitTunneling");
                    throw;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Takes only the lock: no transaction is started and Deinitialize is not called, the same
        /// as in StopPacketDivertDriver.
        /// </summary>
        public void RestartPacketDivertDriver()
        {
            lock (_instanceLock)
            {
                _log.LogInformation($"Restarting SplitTunneling driver");
                _nDivertControl.EnsurePacketDivertDriverRunning(true);
            }
        }

        public void StopPacketDivertDriver()
        {
            lock (_instanceLock)
            {
                _log.LogInformation($"Stopping SplitTunneling driver");
                _nDivertControl.StopPacketDivertDriver();
            }
        }

        /// <summary>
        /// Public and called at the end of most operations; with ReleaseDriverAfterEveryAction
        /// false it does nothing, so the driver handle is kept for the next call.
        /// </summary>
        public void Deinitialize()
        {
            lock (_instanceLock)
            {
                if (_releaseDriverAfterEveryAction)
                {
                    _log.LogInformation($"Releasing NDivert driver");
                    _nDivertControl.ReleaseDriver();
                    _log.LogInformation($"NDivert driver released");
                }
            }
        }

        /// <summary>
        /// Replaces any active kill switch in one transaction: interface names are resolved to
        /// adapter LUIDs and IPs converted to uint form. The apps, LUIDs and IPs then go to the
        /// driver along with allowIncomingConnections, which defaults to false.
        /// </summary>
        public void EnableInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables,
            IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("InternetKillSwitch start");

                if (_nDivertControl.IsInternetKillswitchEnabled())
                {
                    _nDivertControl.DisableInternetKillSwitch();
                }

                var whitelistedApps = whitelistedAppsExecutables.ToArray();
                var interfaces = whitelistedInterfaces.ToArray();
                // One name can resolve to several LUIDs, so the LUID count logged below can differ
                // from the number of interfaces.
                var adaptersLuids = GetAdaptersLuids(interfaces);
                var ipWhitelist = whitelistedIps.ConvertToUintArray();

                _log.LogInformation(
                    "InternetKillSwitch. Whitelisted interface:{interfaces} - found {numberOfAdapters} LUIDs. Whitelisted {numberOfIps} IPs",
                    string.Join(",", interfaces), adaptersLuids.Length, whitelistedIps.Length);
                _log.LogDebug("InternetKillSwitch. Whitelisted apps: {apps}", string.Join(", ", whitelistedApps));
                _nDivertControl.EnableInternetKillSwitch(whitelistedApps, adaptersLuids, ipWhitelist,
                    allowIncomingConnections);
                _log.LogInformation("InternetKillSwitch finished");
            }, "Failed to Enable InternetKillSwitch");
        }

        /// <summary>
        /// Unlike the kill switch it takes a single interface name, resolved directly through
        /// GetAdapterLuidArray; active meshnet layers are disabled first in the same transaction.
        /// </summary>
        public void MeshnetLayersEnable(string whitelistedInterface, IPAddress[] whitelistedIps)
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("MeshnetLayersEnable. Whitelisted interface: {whitelistedInterface}", whitelistedInterface);
                if(_nDivertControl.IsMeshnetLayersEnabled())
                {
                    _nDivertControl.MeshnetLayersDisable();
                }
                // Returns the LUIDs for this one interface name; GetAdaptersLuids does the same
                // across several names.
                var interfaceLuids = _nDivertControl.GetAdapterLuidArray(whitelistedInterface);
                var ips = whitelistedIps.ConvertToUintArray();
                _nDivertControl.MeshnetLayersEnable(interfaceLuids, ips);
                _log.LogInformation($"MeshnetLayersEnable finished");
            }, "Failed to execute MeshnetLayersEnable");
        }

        /// <summary>
        /// Reapplying is just enabling again, since MeshnetLayersEnable disables the current layers
        /// before enabling the new ones.
        /// </summary>
        public void MeshnetLayersReapply(string whitelistedInterface, IPAddress[] whitelistedIps)
        {
            MeshnetLayersEnable(whitelistedInterface, whitelistedIps);
        }

        public void MeshnetLayersDisable()
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation($"MeshnetLayersDisable");
                _nDivertControl.MeshnetLayersDisable();
                _log.LogInformation($"MeshnetLayersDisable finished");
            }, "Failed to execute MeshnetLayersDisable");
        }

        /// <summary>
        /// Reports false when the query fails because the system is shutting down; other exceptions
        /// propagate, and Deinitialize runs in finally on every path.
        /// </summary>
        public bool IsMeshnetLayersEnabled()
        {
            lock (_instanceLock)
            {
                try
                {
                    return _nDivertControl.IsMeshnetLayersEnabled();
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    return false;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Disables an existing whitelist rule first, so the rule is set up afresh for
        /// pathToExecutable rather than enabled twice.
        /// </summary>
        public void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable)
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation($"ThreatProtectionFirewallWhitelistRuleEnable");
                if(_nDivertControl.IsThreatProtectionFirewallWhitelistRuleEnabled())
                {
                    _nDivertControl.ThreatProtectionFirewallWhitelistRuleDisable();
                }
                _nDivertControl.ThreatProtectionFirewallWhitelistRuleEnable(pathToExecutable);
                _log.LogInformation($"ThreatProtectionFirewallWhitelistRuleEnable finished");
            }, "Failed to execute ThreatProtectionFirewallWhitelistRuleEnable");
        }

        public void ThreatProtectionFirewallWhitelistRuleDisable()
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation($"ThreatProtectionFirewallWhitelistRuleDisable");
                _nDivertControl.ThreatProtectionFirewallWhitelistRuleDisable();
                _log.LogInformation($"ThreatProtectionFirewallWhitelistRuleDisable finished");
            }, "Failed to execute ThreatProtectionFirewallWhitelistRuleDisable");
        }

        /// <summary>
        /// Same shutdown handling and release in finally as IsMeshnetLayersEnabled.
        /// </summary>
        public bool IsThreatProtectionFirewallWhitelistRuleEnabled()
        {
            lock (_instanceLock)
            {
                try
                {
                    return _nDivertControl.IsThreatProtectionFirewallWhitelistRuleEnabled();
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    return false;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Calls DisableInternetKillSwitch without first checking whether the kill switch is on.
        /// </summary>
        public void DisableInternetKillSwitch()
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("Disabling InternetKillSwitch");
                _nDivertControl.DisableInternetKillSwitch();
                _log.LogInformation("Disabling InternetKillSwitch finished");
            }, "Failed to disable InternetKillSwitch");
        }

        /// <summary>
        /// Delegates to EnableInternetKillSwitch, which tears down the current kill switch before
        /// applying the new whitelists.
        /// </summary>
        public void ReapplyInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables,
            IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
        {
            EnableInternetKillSwitch(whitelistedAppsExecutables, whitelistedInterfaces, whitelistedIps,
                allowIncomingConnections);
        }

        /// <summary>
        /// Same steps as EnableInternetKillSwitch but on the leak block: disable if active, resolve
        /// LUIDs, convert IPs, enable, all within one transaction.
        /// </summary>
        public void EnableLeakBlock(IEnumerable<string> whitelistedAppsExecutables,
            IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("EnableLeakBlock start");

                if (_nDivertControl.IsLeakBlockEnabled())
                {
                    _nDivertControl.DisableLeakBlock();
                }

                var whitelistedApps = whitelistedAppsExecutables.ToArray();
                var interfaces = whitelistedInterfaces.ToArray();
                var adaptersLuids = GetAdaptersLuids(interfaces);
                var ipWhitelist = whitelistedIps.ConvertToUintArray();

                _log.LogInformation("EnableLeakBlock. Whitelisted interface: {interfaces} - found {adapters} LUIDs. Whitelisted {ips} IPs",
                    string.Join(",", interfaces), adaptersLuids.Length, whitelistedIps.Length);
                _log.LogDebug("EnableLeakBlock. Whitelisted apps: {apps}", string.Join(", ", whitelistedApps));
                _nDivertControl.EnableLeakBlock(whitelistedApps, adaptersLuids, ipWhitelist,
                    allowIncomingConnections);
                _log.LogInformation("EnableLeakBlock finished");
            }, "Failed to EnableLeakBlock");
        }

        /// <summary>
        /// Inline transaction like DisableSplitTunneling; here the completion message is logged
        /// before CommitTransaction is called.
        /// </summary>
        public void DisableLeakBlock()
        {
            lock (_instanceLock)
            {
                try
                {
                    _nDivertControl.BeginTransaction();

                    _log.LogInformation("Disabling leak block");
                    _nDivertControl.DisableLeakBlock();
                    _log.LogInformation("Disabling leak block finished");

                    _nDivertControl.CommitTransaction();
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                }
                catch (Exception e)
                {
                    _nDivertControl.AbortTransaction();
                    _log.LogError(e, "Failed to Disable leak block");
                    throw;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Delegates to EnableLeakBlock, which disables the current leak block before enabling the
        /// new one.
        /// </summary>
        public void ReapplyLeakBlock(IEnumerable<string> whitelistedAppsExecutables,
            IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
        {
            EnableLeakBlock(whitelistedAppsExecutables, whitelistedInterfaces, whitelistedIps,
                allowIncomingConnections);
        }

        public bool IsLeakBlockEnabled()
        {
            lock (_instanceLock)
            {
                try
                {
                    return _nDivertControl.IsLeakBlockEnabled();
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    return false;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Mirrors EnableLeakBlock for the temporary leak block: disables any active one, then
        /// enables it with the resolved LUIDs, converted IPs and app list.
        /// </summary>
        public void EnableTemporaryLeakBlock(IEnumerable<string> whitelistedAppsExecutables,
            IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("TemporaryLeakBlock start");

                if (_nDivertControl.IsTemporaryLeakBlockEnabled())
                {
                    _nDivertControl.DisableTemporaryLeakBlock();
                }

                var whitelistedApps = whitelistedAppsExecutables.ToArray();
                var interfaces = whitelistedInterfaces.ToArray();
                var adaptersLuids = GetAdaptersLuids(interfaces);
                var ipWhitelist = whitelistedIps.ConvertToUintArray();

                _log.LogInformation("TemporaryLeakBlock. Whitelisted interface: {interfaces} - found {adapters} LUIDs. Whitelisted {ips} IPs",
                    string.Join(",", interfaces), adaptersLuids.Length, whitelistedIps.Length);
                _log.LogDebug("TemporaryLeakBlock. Whitelisted apps: {apps}", string.Join(", ", whitelistedApps));
                _nDivertControl.EnableTemporaryLeakBlock(whitelistedApps, adaptersLuids, ipWhitelist,
                    allowIncomingConnections);
                _log.LogInformation("TemporaryLeakBlock finished");
            }, "Failed to Enable TemporaryLeakBlock");
        }

        public void DisableTemporaryLeakBlock()
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("Disabling TemporaryLeakBlock");
                _nDivertControl.DisableTemporaryLeakBlock();
            }, "Failed to DisableTemporaryLeakBlock");
        }

        /// <summary>
        /// Has no try block: any exception from the query, including one raised during system
        /// shutdown, propagates and Deinitialize is skipped.
        /// </summary>
        public bool IsTemporaryLeakBlockEnabled()
        {
            lock (_instanceLock)
            {
                var result = _nDivertControl.IsTemporaryLeakBlockEnabled();
                Deinitialize();
                return result;
            }
        }

        /// <summary>
        /// A layer-already-registered NDivertException is caught outside ExecuteInTransaction. By
        /// then the transaction has been aborted, the error logged and Deinitialize run; the
        /// exception is then logged at information level and not rethrown.
        /// </summary>
        public void LocalNetworkBlockEnable()
        {
            try
            {
                ExecuteInTransaction(() =>
                {
                    _log.LogInformation("Enabling LocalNetworkBlock");

                    // Enabling only when the block is off; the outer catch handles a registration
                    // that is still reported as already present.
                    if (!_nDivertControl.IsLocalNetworkBlockEnabled())
                    {
                        _nDivertControl.LocalNetworkBlockEnable();
                    }

                    _log.LogInformation("LocalNetworkBlock enabled");
                }, "Failed enable LAN block");
            }
            catch (NDivertException e) when (e.IsLayerAlreadyRegisteredException())
            {
                _log.LogInformation("Local network already blocked, exception ignored");
            }
        }

        /// <summary>
        /// Disables without checking state first, unlike LocalNetworkBlockEnable.
        /// </summary>
        public void LocalNetworkBlockDisable()
        {
            ExecuteInTransaction(() =>
            {
                _log.LogInformation("Disabling LocalNetworkBlock");
                _nDivertControl.LocalNetworkBlockDisable();
            }, "Failed to disable LocalNetworkBlock");
        }

        /// <summary>
        /// Same unguarded pattern as IsTemporaryLeakBlockEnabled: query, Deinitialize, return.
        /// </summary>
        public bool IsInternetKillSwitchEnabled()
        {
            lock (_instanceLock)
            {
                var result = _nDivertControl.IsInternetKillswitchEnabled();
                Deinitialize();
                return result;
            }
        }

        public bool IsLocalNetworkBlockEnabled()
        {
            lock (_instanceLock)
            {
                var result = _nDivertControl.IsLocalNetworkBlockEnabled();
                Deinitialize();
                return result;
            }
        }

        /// <summary>
        /// Concatenates, in input order, the LUIDs each interface name resolves to; for example
        /// names yielding two and one LUIDs give a three-element array, and an empty input gives an
        /// empty one.
        /// </summary>
        private long[] GetAdaptersLuids(string[] whitelistedInterfaces)
        {
            var interfaces = whitelistedInterfaces.ToArray();
            var adaptersLuids = new List<long>();

            foreach (var @interface in interfaces)
            {
                adaptersLuids.AddRange(_nDivertControl.GetAdapterLuidArray(@interface));
            }

            return adaptersLuids.ToArray();
        }

        /// <summary>
        /// Creates a new group, sets its bind address rule from ipAddressConfiguration, adds each
        /// app, and sets a weight only when mainRuleWeight has a value. It takes the lock but
        /// starts no transaction.
        /// </summary>
        private void CreateGroupAndAddApps(IpAddressConfiguration ipAddressConfiguration, IEnumerable<AppInfo> appList,
            byte? mainRuleWeight)
        {
            lock (_instanceLock)
            {
                _log.LogInformation("CreateGroupAndAddApps");

                var groupHandle = _nDivertControl.GroupCreate();

                _log.LogInformation("Created new group {newGroup} : {ipAddressConfiguration}", groupHandle, ipAddressConfiguration);

                _nDivertControl.GroupSetRule(groupHandle,
                    NDivertGroupRule.CreateModifyBindAddressRule(ipAddressConfiguration));

                foreach (var appInfo in appList)
                {
                    _log.LogInformation(
                        "Adding app ({type}) {path} {args} to group {group}",
                        appInfo.AppType, appInfo.Path, appInfo.StartupArgs, groupHandle);
                    // Native apps are added by path alone; any other AppType is added with its
                    // startup arguments as well.
                    if (appInfo.AppType == AppType.Native)
                    {
                        _nDivertControl.GroupAddExecutable(groupHandle, appInfo.Path);
                    }
                    else
                    {
                        _nDivertControl.GroupAddExecutableWithCommandline(groupHandle, appInfo.Path,
                            appInfo.StartupArgs);
                    }
                }

                // With no weight given, GroupSetWeight is skipped and the group keeps the weight
                // it was created with.
                if (mainRuleWeight.HasValue) _nDivertControl.GroupSetWeight(groupHandle, mainRuleWeight.Value);
            }
        }

        /// <summary>
        /// Applies the bind address rule to the existing default group rather than creating one,
        /// and always sets its weight to 0.
        /// </summary>
        private void CreateDefaultGroupRules(IpAddressConfiguration ipAddressConfiguration)
        {
            lock (_instanceLock)
            {
                _log.LogInformation("CreateDefaultGroupRules");

                var groupHandle = _nDivertControl.GroupGetDefaultHandle();
                _log.LogInformation("Default group handle {defaultGroup} with configuration {ipAddressConfiguration}", groupHandle, ipAddressConfiguration);

                _nDivertControl.GroupSetRule(groupHandle,
                    NDivertGroupRule.CreateModifyBindAddressRule(ipAddressConfiguration));
                _nDivertControl.GroupSetWeight(groupHandle, 0);
            }
        }

        /// <summary>
        /// On success, BeginTransaction is followed by CommitTransaction. A non-shutdown exception
        /// triggers AbortTransaction, then onErrorMessage is logged and the exception is rethrown
        /// with its original stack. A system-shutdown NDivertException ends the call quietly with
        /// no abort. Deinitialize runs in finally whatever happens.
        /// </summary>
        private void ExecuteInTransaction(Action action, string onErrorMessage)
        {
            lock (_instanceLock)
            {
                try
                {
                    _nDivertControl.BeginTransaction();
                    action.Invoke();
                    _nDivertControl.CommitTransaction();
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                }
                catch (Exception e)
                {
                    _nDivertControl.AbortTransaction();
                    _log.LogError(e, onErrorMessage);
                    throw;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Maps the mode to SplitEnable's invert flag: VpnDisabledForApps gives true,
        /// VpnEnabledForApps gives false, and any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private static bool SplitTunnelingModeToBoolConverter(SplitTunnelingMode mode)
        {
            return mode switch
            {
                SplitTunnelingMode.VpnDisabledForApps => true,
                SplitTunnelingMode.VpnEnabledForApps => false,
                _ => throw new ArgumentOutOfRangeException(nameof(mode)),
            };
        }
    }
}
