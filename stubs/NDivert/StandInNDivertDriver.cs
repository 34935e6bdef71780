// Stands in for the NDivert kernel driver behind NDivertControl.dll (INDivertWrapper) and for its
// device service under the Windows service control manager (INDivertInstaller, INDivertServiceManager),
// which exist only on Windows. Installing writes the service key (ImagePath = the bundled driver file)
// to the registry given; starting "loads" that file and reports its version. The driver keeps the
// rules given to each feature layer, applies them inside group transactions, and answers queries
// from them. Codes are the Win32 ones the driver returns.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.Liberation.OS.WindowsRegistry;
using Microsoft.Win32;

namespace BrareVan.Drivers.NDivert.Wrapper;

public sealed class StandInNDivertDriver(INDivertConfiguration configuration, IRegistryManager registryManager)
    : INDivertWrapper, INDivertInstaller, INDivertServiceManager
{
    private const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\" + Constants.DriverName;
    private const int ErrorFileNotFound = 2, ErrorInvalidHandle = 6, ErrorInvalidFunction = 1, ErrorAlreadyExists = 183;

    public record BlockRule(long[] PermittedInterfaces, string[] WhitelistedApps, uint[] WhitelistedIps, bool AllowIncomingConnections);
    public record SplitRule(IpAddressConfiguration SplitAddress, IpAddressConfiguration DefaultAddress, bool SplitForApps, string[] SplitApps, string[] WhitelistedApps);
    public record RebindRule(IpAddressConfiguration VpnAdapterAddress, string[] PermittedApps, IPAddress[] WhitelistedRemoteAddresses, IpAddressRange[] WhitelistedRanges);
    public record DnsRule(long[] TunnelLuids, IpAddressConfiguration[] TunnelAddresses, IPAddress[] PermittedDnsServers, IPAddress[] PermittedNonDnsServers);

    private readonly object _lock = new();
    private readonly ConcurrentDictionary<nint, bool> _handles = new();
    private Dictionary<string, object> _layers = new();
    private Dictionary<string, object>? _beforeTransaction;
    private long _nextHandle;

    /// <summary>The version of the driver file loaded when the service started; null while stopped.</summary>
    public Version? RunningVersion { get; private set; }

    /// <summary>Feature layers in force, by name (KillSwitch, LeakBlock, Split...), with the rules given.</summary>
    public IReadOnlyDictionary<string, object> Layers { get { lock (_lock) return new Dictionary<string, object>(_layers); } }

    // INDivertInstaller / INDivertServiceManager: the service control manager's part.
    public bool IsDriverInstalled() => registryManager.SubTreeExists(Registry.LocalMachine, ServiceKey);

    public void Install()
    {
        if (IsDriverInstalled())
            throw new InvalidOperationException("The specified service already exists.");
        registryManager.SetLocalMachineRegistryValue(ServiceKey, "DisplayName", Constants.DriverDisplayName);
        registryManager.SetLocalMachineRegistryValue(ServiceKey, "Group", Constants.DriverLoadOrderGroup);
        registryManager.SetLocalMachineRegistryValue(ServiceKey, "ImagePath", @"\??\" + configuration.DriverSysPath);
        registryManager.SetLocalMachineRegistryValue(ServiceKey, "Type", 1);
        registryManager.SetLocalMachineRegistryValue(ServiceKey, "Start", 2);
    }

    public void Uninstall()
    {
        StopService();
        registryManager.DeleteRegistrySubkeyTree(Registry.LocalMachine, ServiceKey);
    }

    public bool IsServiceStarted() => RunningVersion is not null;

    public void StartService()
    {
        if (IsServiceStarted()) return;
        var imagePath = registryManager.GetLocalMachineRegistryValue(ServiceKey, "ImagePath") as string
                        ?? throw new InvalidOperationException($"Service {Constants.DriverName} was not found on computer '.'.",
                                                               new System.ComponentModel.Win32Exception(1060));
        var file = FileVersionInfo.GetVersionInfo(imagePath.Replace(@"\??\", string.Empty));
        RunningVersion = new Version(file.FileMajorPart, file.FileMinorPart, file.FilePrivatePart);
    }

    public void StopService()
    {
        lock (_lock)
        {
            RunningVersion = null;
            _handles.Clear();
            _layers = new();
            _beforeTransaction = null;
        }
    }

    // INDivertWrapper: NDivertControl.dll.
    public int TryGetNDivertDriverHandle(out IntPtr driverHandle)
    {
        driverHandle = IntPtr.Zero;
        if (!IsServiceStarted()) return ErrorFileNotFound;
        driverHandle = (nint)Interlocked.Increment(ref _nextHandle);
        _handles[driverHandle] = true;
        return 0;
    }

    public void ReleaseDriverHandle(ref IntPtr driverHandle)
    {
        if (!_handles.TryRemove(driverHandle, out _)) throw new NDivertException(ErrorInvalidHandle);
        driverHandle = IntPtr.Zero;
    }

    public void DriverStart(SafeHandle driverHandle) => Check(driverHandle);

    public void DriverStop(SafeHandle driverHandle) => Check(driverHandle);

    public VersionInfo GetVersionInfo(SafeHandle driverHandle)
    {
        Check(driverHandle);
        return new VersionInfo(new Version(1, 0), RunningVersion!, "stand-in", "stand-in", "stand-in");
    }

    public void GroupBeginTransaction(SafeHandle driverHandle) => Change(driverHandle, () =>
    {
        if (_beforeTransaction is not null) throw new NDivertException(ErrorInvalidFunction);
        _beforeTransaction = new Dictionary<string, object>(_layers);
    });

    public void GroupCommitTransaction(SafeHandle driverHandle) => EndTransaction(driverHandle, abort: false);

    public void GroupAbortTransaction(SafeHandle driverHandle) => EndTransaction(driverHandle, abort: true);

    public void GroupReset(SafeHandle driverHandle) => Change(driverHandle, () => _layers.Clear());

    public void LocalNetworkBlockEnable(SafeHandle driverHandle) => Enable(driverHandle, "LocalNetworkBlock", true);
    public void LocalNetworkBlockDisable(SafeHandle driverHandle) => Disable(driverHandle, "LocalNetworkBlock");
    public bool IsLocalNetworkBlockEnabled(SafeHandle driverHandle) => IsEnabled(driverHandle, "LocalNetworkBlock");

    public void KillSwitchEnable(SafeHandle driverHandle, long[] permittedInterfaces, string[] appsToWhitelist, uint[] ipsToWhitelist, bool allowIncomingConnections) =>
        Enable(driverHandle, "KillSwitch", new BlockRule(permittedInterfaces, appsToWhitelist, ipsToWhitelist, allowIncomingConnections));
    public void KillSwitchDisable(SafeHandle driverHandle) => Disable(driverHandle, "KillSwitch");
    public bool IsKillSwitchEnabled(SafeHandle driverHandle) => IsEnabled(driverHandle, "KillSwitch");

    public void LeakBlockEnable(SafeHandle driverHandle, long[] permittedInterface, string[] whitelistedApps, uint[] whitelistedIps, bool allowIncomingConnections) =>
        Enable(driverHandle, "LeakBlock", new BlockRule(permittedInterface, whitelistedApps, whitelistedIps, allowIncomingConnections));
    public void LeakBlockDisable(SafeHandle driverHandle) => Disable(driverHandle, "LeakBlock");
    public bool IsLeakBlockEnabled(SafeHandle driverHandle) => IsEnabled(driverHandle, "LeakBlock");

    public void TemporaryLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterface, string[] whitelistedApps, uint[] whitelistedIps, bool allowIncomingConnections) =>
        Enable(driverHandle, "TemporaryLeakBlock", new BlockRule(permittedInterface, whitelistedApps, whitelistedIps, allowIncomingConnections));
    public void TemporaryLeakBlockDisable(SafeHandle driverHandle) => Disable(driverHandle, "TemporaryLeakBlock");
    public bool IsTemporaryLeakBlockEnabled(SafeHandle driverHandle) => IsEnabled(driverHandle, "TemporaryLeakBlock");

    public void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathCommandArgs[] splitApps, NDivertPathCommandArgs[] appsToWhitelist) =>
        Enable(driverHandle, "Split", new SplitRule(splitAddress, defaultAddress, splitForApps, splitApps.Select(a => a.Path).ToArray(), appsToWhitelist.Select(a => a.Path).ToArray()));
    public void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathAccountArgs[] splitApps, NDivertPathAccountArgs[] appsToWhitelist) =>
        Enable(driverHandle, "Split", new SplitRule(splitAddress, defaultAddress, splitForApps, splitApps.Select(a => a.Path).ToArray(), appsToWhitelist.Select(a => a.Path).ToArray()));
    public void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathAccountArgsAndChild[] splitApps, NDivertPathAccountArgsAndChild[] appsToWhitelist) =>
        Enable(driverHandle, "Split", new SplitRule(splitAddress, defaultAddress, splitForApps, splitApps.Select(a => a.Path).ToArray(), appsToWhitelist.Select(a => a.Path).ToArray()));
    public void SplitDisable(SafeHandle driverHandle) => Disable(driverHandle, "Split");
    public bool IsSplitEnabled(SafeHandle driverHandle) => IsEnabled(driverHandle, "Split");

    public void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathCommandArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses) =>
        Enable(driverHandle, "VpnAdapterRebind", new RebindRule(vpnAdapterAddress, permittedApps.Select(a => a.Path).ToArray(), whitelistedRemoteAddresses, []));
    public void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathAccountArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses) =>
        Enable(driverHandle, "VpnAdapterRebind", new RebindRule(vpnAdapterAddress, permittedApps.Select(a => a.Path).ToArray(), whitelistedRemoteAddresses, []));
    public void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathAccountArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses, IpAddressRange[] whitelistedRange) =>
        Enable(driverHandle, "VpnAdapterRebind", new RebindRule(vpnAdapterAddress, permittedApps.Select(a => a.Path).ToArray(), whitelistedRemoteAddresses, whitelistedRange));
    public void VpnAdapterRebindDisable(SafeHandle driverHandle) => Disable(driverHandle, "VpnAdapterRebind");
    public bool IsVpnAdapterRebindEnabled(SafeHandle driverHandle) => IsEnabled(driverHandle, "VpnAdapterRebind");

    /// <summary>This machine's interfaces whose name or description matches, by interface index.</summary>
    public long[] GetLocallyUniqueIds(string[] interfaceDescriptionsAndFriendlyNames) =>
        NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => interfaceDescriptionsAndFriendlyNames.Any(name => !string.IsNullOrWhiteSpace(name)
                && (name.Equals(n.Name, StringComparison.OrdinalIgnoreCase) || name.Equals(n.Description, StringComparison.OrdinalIgnoreCase))))
            .Select(n => (long)(n.GetIPProperties().GetIPv4Properties()?.Index ?? n.GetIPProperties().GetIPv6Properties()?.Index ?? 0))
            .ToArray();

    public void DnsLeakProtectionEnable(SafeHandle driverHandle, IpAddressConfiguration[] tunnelAddresses, IPAddress[] permittedDnsServers) =>
        Enable(driverHandle, "DnsLeakProtection", new DnsRule([], tunnelAddresses, permittedDnsServers, []));
    public void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers) =>
        Enable(driverHandle, "DnsLeakProtection", new DnsRule(tunnelLuids, [], permittedDnsServers, []));
    public void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers, IPAddress[] permittedNonDnsServers) =>
        Enable(driverHandle, "DnsLeakProtection", new DnsRule(tunnelLuids, [], permittedDnsServers, permittedNonDnsServers));
    public void DnsLeakProtectionDisable(SafeHandle driverHandle) => Disable(driverHandle, "DnsLeakProtection");
    public bool IsDnsLeakProtectionEnabled(SafeHandle driverHandle) => IsEnabled(driverHandle, "DnsLeakProtection");

    private void Check(SafeHandle driverHandle)
    {
        if (!_handles.ContainsKey(driverHandle.DangerousGetHandle())) throw new NDivertException(ErrorInvalidHandle);
    }

    private void Change(SafeHandle driverHandle, Action change)
    {
        lock (_lock)
        {
            Check(driverHandle);
            change();
        }
    }

    private void EndTransaction(SafeHandle driverHandle, bool abort) => Change(driverHandle, () =>
    {
        if (_beforeTransaction is null) throw new NDivertException(ErrorInvalidFunction);
        if (abort) _layers = _beforeTransaction;
        _beforeTransaction = null;
    });

    // A layer already registered is refused, as the driver does.
    private void Enable(SafeHandle driverHandle, string layer, object rule) => Change(driverHandle, () =>
    {
        if (!_layers.TryAdd(layer, rule)) throw new NDivertException(ErrorAlreadyExists);
    });

    private void Disable(SafeHandle driverHandle, string layer) => Change(driverHandle, () => _layers.Remove(layer));

    private bool IsEnabled(SafeHandle driverHandle, string layer)
    {
        lock (_lock)
        {
            Check(driverHandle);
            return _layers.ContainsKey(layer);
        }
    }
}
