// Stands in for the NDivert driver of the v1 API behind NDivertControl.dll and its device service under
// the Windows service control manager (INDivertControl), which exist only on Windows. It keeps the
// feature layers, groups (rule, weight, executables), sublayer weight and saved configuration it is
// given, applies them inside group transactions, and answers queries from them. The driver version is
// the one of the bundled driver file. Codes are the Win32 ones the driver returns.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Liberation.PacketDivert.Models;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    public sealed class StandInNDivertControl(IPacketDivertManagerConfiguration configuration) : INDivertControl
    {
        private const int ErrorInvalidFunction = 1, ErrorInvalidHandle = 6, ErrorNotFound = 1168, ErrorAlreadyExists = 183;

        public record BlockRule(string[] WhitelistedApps, long[] AdapterLuids, uint[] WhitelistedIps, bool AllowIncomingConnections);
        public record SplitRule(NDivertBindAddress SplitAddress, NDivertBindAddress DefaultAddress, bool SplitForApps, NDivertPathArgs[] SplitApps, NDivertPathArgs[] WhitelistedApps);
        public record MeshnetRule(long[] AdapterLuids, uint[] WhitelistedIps);

        public sealed class Group
        {
            public NDivertGroupRule Rule { get; set; }
            public byte Weight { get; set; }
            public List<(string Path, string? CommandLine)> Executables { get; init; } = [];

            public Group Copy() => new() { Rule = Rule, Weight = Weight, Executables = [.. Executables] };
        }

        private readonly object _lock = new();
        private readonly Guid _defaultGroup = Guid.NewGuid();
        private (Dictionary<string, object> Layers, Dictionary<Guid, Group> Groups) _state = (new(), new());
        private (Dictionary<string, object>, Dictionary<Guid, Group>)? _beforeTransaction, _saved;
        private bool _acquired;

        public bool IsServiceRunning { get; private set; }

        public short SublayerWeight { get; private set; }

        /// <summary>Feature layers in force, by name (KillSwitch, LeakBlock, Split, MeshnetLayers...), with the rules given.</summary>
        public IReadOnlyDictionary<string, object> Layers { get { lock (_lock) return new Dictionary<string, object>(_state.Layers); } }

        public IReadOnlyDictionary<Guid, Group> Groups { get { lock (_lock) return new Dictionary<Guid, Group>(_state.Groups); } }

        public long[] GetAdapterLuidArray(string adapterName) =>
            string.IsNullOrWhiteSpace(adapterName) ? [] :
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => adapterName.Equals(n.Name, StringComparison.OrdinalIgnoreCase) || adapterName.Equals(n.Description, StringComparison.OrdinalIgnoreCase))
                .Select(n => (long)(n.GetIPProperties().GetIPv4Properties()?.Index ?? n.GetIPProperties().GetIPv6Properties()?.Index ?? 0))
                .ToArray();

        public void AcquireDriver()
        {
            EnsurePacketDivertDriverRunning(false);
            _acquired = true;
        }

        public void ReleaseDriver() => _acquired = false;

        public bool IsNDivertInitialized() => _acquired;

        public void EnsurePacketDivertDriverRunning(bool forceRestartService)
        {
            if (forceRestartService) StopPacketDivertDriver();
            IsServiceRunning = true;
        }

        // Unloading the driver drops its filters and groups.
        public void StopPacketDivertDriver()
        {
            lock (_lock)
            {
                IsServiceRunning = false;
                _acquired = false;
                _state = (new(), new());
                _beforeTransaction = null;
            }
        }

        public void DriverStart() => Change(() => { });
        public void DriverStop() => Change(() => { });
        public void LoadConfiguration() => Change(() => _state = Copy(_saved ?? throw new NDivertException(ErrorNotFound)));
        public void SaveConfiguration() => Change(() => _saved = Copy(_state));
        public void GroupReset() => Change(() => _state.Groups.Clear());

        public void BeginTransaction() => Change(() =>
        {
            if (_beforeTransaction is not null) throw new NDivertException(ErrorInvalidFunction);
            _beforeTransaction = Copy(_state);
        });

        public void AbortTransaction() => EndTransaction(abort: true);
        public void CommitTransaction() => EndTransaction(abort: false);

        public void LocalNetworkBlockEnable() => Enable("LocalNetworkBlock", true);
        public void LocalNetworkBlockDisable() => Disable("LocalNetworkBlock");
        public bool IsLocalNetworkBlockEnabled() => IsEnabled("LocalNetworkBlock");

        public void EnableInternetKillSwitch(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections) =>
            Enable("KillSwitch", new BlockRule(whitelistedApps, adapterLuids, whitelistedIps, allowIncomingConnections));
        public void DisableInternetKillSwitch() => Disable("KillSwitch");
        public bool IsInternetKillswitchEnabled() => IsEnabled("KillSwitch");

        public void EnableLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections) =>
            Enable("LeakBlock", new BlockRule(whitelistedApps, adapterLuids, whitelistedIps, allowIncomingConnections));
        public void DisableLeakBlock() => Disable("LeakBlock");
        public bool IsLeakBlockEnabled() => IsEnabled("LeakBlock");

        public void EnableTemporaryLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections) =>
            Enable("TemporaryLeakBlock", new BlockRule(whitelistedApps, adapterLuids, whitelistedIps, allowIncomingConnections));
        public void DisableTemporaryLeakBlock() => Disable("TemporaryLeakBlock");
        public bool IsTemporaryLeakBlockEnabled() => IsEnabled("TemporaryLeakBlock");

        public void MeshnetLayersEnable(long[] adapterLuids, uint[] whitelistedIps) => Enable("MeshnetLayers", new MeshnetRule(adapterLuids, whitelistedIps));
        public void MeshnetLayersDisable() => Disable("MeshnetLayers");
        public bool IsMeshnetLayersEnabled() => IsEnabled("MeshnetLayers");

        public void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable) => Enable("ThreatProtectionLayers", pathToExecutable);
        public void ThreatProtectionFirewallWhitelistRuleDisable() => Disable("ThreatProtectionLayers");
        public bool IsThreatProtectionFirewallWhitelistRuleEnabled() => IsEnabled("ThreatProtectionLayers");

        public void SplitEnable(ref NDivertBindAddress splitAddress, ref NDivertBindAddress defaultAddress, bool splitForApps, NDivertPathArgs[] splitApps, NDivertPathArgs[] whitelistedApps) =>
            Enable("Split", new SplitRule(splitAddress, defaultAddress, splitForApps, splitApps, whitelistedApps));
        public void SplitDisable() => Disable("Split");
        public bool IsSplitEnabled() => IsEnabled("Split");

        public NDivertVersionInfo AcquireVersionInfo()
        {
            AcquireDriver();
            var file = File.Exists(configuration.DriverSysPath) ? FileVersionInfo.GetVersionInfo(configuration.DriverSysPath) : null;
            var sysVersion = new Version(file?.FileMajorPart ?? 0, file?.FileMinorPart ?? 0, file?.FilePrivatePart ?? 0);
            return new NDivertVersionInfo(new Version(1, 0), sysVersion, "stand-in", "stand-in", "stand-in");
        }

        public Guid GroupCreate()
        {
            var id = Guid.NewGuid();
            Change(() => _state.Groups[id] = new Group());
            return id;
        }

        public void GroupDestroy(Guid groupToDeleteId) => Change(() =>
        {
            if (!_state.Groups.Remove(groupToDeleteId)) throw new NDivertException(ErrorInvalidHandle);
        });

        public Guid GroupGetDefaultHandle()
        {
            Change(() => _state.Groups.TryAdd(_defaultGroup, new Group()));
            return _defaultGroup;
        }

        public void GroupAddExecutable(Guid groupHandleId, string pathToExecutable) => Change(() => GetGroup(groupHandleId).Executables.Add((pathToExecutable, null)));
        public void GroupAddExecutableWithCommandline(Guid groupHandleId, string pathToExecutable, string commandLine) =>
            Change(() => GetGroup(groupHandleId).Executables.Add((pathToExecutable, commandLine)));
        public void GroupDelExecutable(Guid groupHandleId, string pathToExecutable) => Change(() => GetGroup(groupHandleId).Executables.RemoveAll(e => e.Path == pathToExecutable));

        public NDivertGroupHandleList GroupAcquireGroupList()
        {
            Guid[] ids = [];
            Change(() => ids = _state.Groups.Keys.ToArray());
            var size = Marshal.SizeOf<Guid>();
            var list = new NDivertGroupHandleList { HandleList = Marshal.AllocHGlobal(Math.Max(1, ids.Length * size)), Length = (ulong)ids.Length };
            for (var i = 0; i < ids.Length; i++) Marshal.StructureToPtr(ids[i], list.HandleList + i * size, false);
            return list;
        }

        public void ReleaseGroupList(NDivertGroupHandleList groupHandleList) => Marshal.FreeHGlobal(groupHandleList.HandleList);

        public NDivertGroupRule GroupGetRule(Guid groupHandleId)
        {
            NDivertGroupRule rule = default;
            Change(() => rule = GetGroup(groupHandleId).Rule);
            return rule;
        }

        public void GroupSetRule(Guid groupHandleId, NDivertGroupRule groupRule) => Change(() => GetGroup(groupHandleId).Rule = groupRule);
        public NDivertGroupRule GetRule(Guid groupHandleId, NDivertGroupRule groupRule) => GroupGetRule(groupHandleId);
        public void GroupSetWeight(Guid groupHandleId, byte weight) => Change(() => GetGroup(groupHandleId).Weight = weight);

        public byte GroupGetWeight(Guid groupHandleId)
        {
            byte weight = 0;
            Change(() => weight = GetGroup(groupHandleId).Weight);
            return weight;
        }

        public void SublayerSetWeight(short weight) => Change(() => SublayerWeight = weight);

        private Group GetGroup(Guid id) => _state.Groups.TryGetValue(id, out var group) ? group : throw new NDivertException(ErrorInvalidHandle);

        private static (Dictionary<string, object>, Dictionary<Guid, Group>) Copy((Dictionary<string, object> Layers, Dictionary<Guid, Group> Groups) state) =>
            (new(state.Layers), state.Groups.ToDictionary(g => g.Key, g => g.Value.Copy()));

        private void Change(Action change)
        {
            AcquireDriver();
            lock (_lock) change();
        }

        private void EndTransaction(bool abort) => Change(() =>
        {
            if (_beforeTransaction is not { } before) throw new NDivertException(ErrorInvalidFunction);
            if (abort) _state = before;
            _beforeTransaction = null;
        });

        // A layer already registered is refused, as the driver does.
        private void Enable(string layer, object rule) => Change(() =>
        {
            if (!_state.Layers.TryAdd(layer, rule)) throw new NDivertException(ErrorAlreadyExists);
        });

        private void Disable(string layer) => Change(() => _state.Layers.Remove(layer));

        private bool IsEnabled(string layer)
        {
            var enabled = false;
            Change(() => enabled = _state.Layers.ContainsKey(layer));
            return enabled;
        }
    }
}
