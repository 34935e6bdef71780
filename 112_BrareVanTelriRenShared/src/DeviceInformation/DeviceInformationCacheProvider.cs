using System;
using System.Runtime.InteropServices;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;

namespace BrareVan.TelriRen.Shared.DeviceInformation;

/// <summary>
/// Each value is read by its cacher on first use and kept for the rest of the run.
/// </summary>
public class DeviceInformationCacheProvider : IDeviceInformationCacheProvider
{
    private readonly Lazy<Architecture> _architecture;
    private readonly Lazy<OperatingSystemInfo> _os;
    private readonly Lazy<CpuInfo> _cpu;
    private readonly Lazy<MemoryInfo> _memory;
    private readonly Lazy<StorageInfo> _storage;
    private readonly Lazy<BrowserInfo> _browsers;
    private readonly Lazy<bool> _isAdmin;

    public DeviceInformationCacheProvider(Lazy<IArchitectureInfoCacher> architecture, Lazy<IOsInfoCacher> os, Lazy<ICpuInfoCacher> cpu,
        Lazy<IMemoryInfoCacher> memory, Lazy<IStorageInfoCacher> storage, Lazy<IBrowserInfoCacher> browsers, Lazy<IPrivilegesInfoCacher> privileges)
    {
        _architecture = new(() => architecture.Value.PopulateCache());
        _os = new(() => os.Value.PopulateCache());
        _cpu = new(() => cpu.Value.PopulateCache());
        _memory = new(() => memory.Value.PopulateCache());
        _storage = new(() => storage.Value.PopulateCache());
        _browsers = new(() => browsers.Value.PopulateCache());
        _isAdmin = new(() => privileges.Value.PopulateCache());
    }

    public Architecture Architecture => _architecture.Value;
    public OperatingSystemInfo OS => _os.Value;
    public CpuInfo Cpu => _cpu.Value;
    public MemoryInfo Memory => _memory.Value;
    public StorageInfo Storage => _storage.Value;
    public BrowserInfo Browsers => _browsers.Value;
    public bool IsAdmin => _isAdmin.Value;
}
