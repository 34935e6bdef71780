using System.Runtime.InteropServices;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;

public interface IArchitectureInfoCacher { Architecture PopulateCache(); }

public interface ICpuInfoCacher { CpuInfo PopulateCache(); }

public interface IPrivilegesInfoCacher { bool PopulateCache(); }

public interface IMemoryInfoCacher { MemoryInfo PopulateCache(); }

public interface IStorageInfoCacher { StorageInfo PopulateCache(); }

public interface IBrowserInfoCacher { BrowserInfo PopulateCache(); }

public interface IOsInfoCacher { OperatingSystemInfo PopulateCache(); }
