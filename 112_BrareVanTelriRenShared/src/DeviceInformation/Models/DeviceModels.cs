using System;
using System.Collections.Generic;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Models;

public record StorageInfo(int TotalCapacityGb, int AvailableSpaceGb);

public record MemoryInfo(int TotalMemoryMb, int AvailableMemoryMb);

public record OperatingSystemInfo(Version Version, PlatformID Platform, bool IsWin7OrWin8);

public record CpuInfo(int Cpus, string Model);

public record BrowserInfo(string DefaultBrowser, IReadOnlyList<string> InstalledBrowsers);
