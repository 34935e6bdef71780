using System.Runtime.InteropServices;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;

namespace BrareVan.TelriRen.Shared.DeviceInformation;

public interface IDeviceInformationCacheProvider
{
    Architecture Architecture { get; }
    OperatingSystemInfo OS { get; }
    CpuInfo Cpu { get; }
    MemoryInfo Memory { get; }
    StorageInfo Storage { get; }
    BrowserInfo Browsers { get; }
    bool IsAdmin { get; }
}
