using System;
using System.Threading.Tasks;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.DeviceInformation;
using BrareVan.TelriRen.Shared.DeviceInformation;

namespace BrareVan.TelriRen.Shared.Analytics.ContextSetter;

public interface IDeviceContextSetter
{
    Task SetDeviceContext(MooseTracker tracker);
}

/// <summary>
/// Fills the tracker's device context from the cached device information.
/// </summary>
public class DeviceContextSetter : IDeviceContextSetter
{
    private readonly IDeviceInformationCacheProvider _deviceInformation;
    private readonly IDeviceLocationProvider _deviceLocationProvider;
    private readonly IInstalledRuntimesProvider _installedRuntimesProvider;

    public DeviceContextSetter(IDeviceInformationCacheProvider deviceInformation, IDeviceLocationProvider deviceLocationProvider, IInstalledRuntimesProvider installedRuntimesProvider)
    {
        _deviceInformation = deviceInformation;
        _deviceLocationProvider = deviceLocationProvider;
        _installedRuntimesProvider = installedRuntimesProvider;
    }

    public async Task SetDeviceContext(MooseTracker tracker)
    {
        tracker.SetContextDeviceOs(_deviceInformation.OS.Version.ToString());
        tracker.SetContextDeviceCpuArchitecture(_deviceInformation.Architecture.ToString().ToLowerInvariant());
        tracker.SetContextDeviceCpuCpus(_deviceInformation.Cpu.Cpus);
        tracker.SetContextDeviceCpuModel(_deviceInformation.Cpu.Model);
        tracker.SetContextDeviceRamTotal_memory(_deviceInformation.Memory.TotalMemoryMb);
        tracker.SetContextDeviceRamAvailable_memory(_deviceInformation.Memory.AvailableMemoryMb);
        tracker.SetContextDeviceStorageTotal_capacity(_deviceInformation.Storage.TotalCapacityGb);
        tracker.SetContextDeviceStorageAvailable_space(_deviceInformation.Storage.AvailableSpaceGb);
        tracker.SetContextDeviceIs_machine_admin(_deviceInformation.IsAdmin);
        tracker.SetContextDeviceBrowserDefault(_deviceInformation.Browsers.DefaultBrowser);
        tracker.SetContextDeviceBrowserList(string.Join(",", _deviceInformation.Browsers.InstalledBrowsers));
        tracker.SetContextDeviceDot_net_version(_installedRuntimesProvider.GetDotNetVersion());
        tracker.SetContextDeviceTime_zone(TimeZoneInfo.Local.Id);
        if (await _deviceLocationProvider.GetDeviceLocation() is { } location)
        {
            tracker.SetContextDeviceLocationCountry(location.CountryCode);
        }
    }
}
