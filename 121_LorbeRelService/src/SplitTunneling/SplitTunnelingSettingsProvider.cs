/*
 * Builds the split tunneling settings passed to the traffic-diversion layer from the main adapter,
 * the service's split tunneling settings and the VPN's assigned IP. The included apps are the
 * user's apps plus, in Exclude mode only, the DNS Cache service, the running client app and both
 * nslookup copies. A second list, passed as the settings' last argument, contains the threat
 * protection app and the sandbox executable. Both lists drop any entry whose file does not exist.
 * CurrentRunningClientApp is set from outside and read each time the settings are built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.Extensions.Logging;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.ThreatProtection.Runner;
using BrareVan.Liberation.OS.Processing;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using AppType = BrareVan.Liberation.OS.Processing.AppType;

namespace LorbeRel.Service.SplitTunneling;

public class SplitTunnelingSettingsProvider : ISplitTunnelingSettingsProvider
{
    /// <summary>
    /// These paths are resolved once per process. SystemX86 points at the 32-bit system folder, so
    /// nslookup is listed from both the native and the 32-bit locations.
    /// </summary>
    private static readonly string _svcHostPath = Path.Combine(Environment.SystemDirectory, "svchost.exe");
    private static readonly string _nsLookupNativePath = Path.Combine(Environment.SystemDirectory, "nslookup.exe");
    private static readonly string _nsLookupSysWow64Path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.SystemX86),
            "nslookup.exe");

    private ISandboxAssembliesCacheProvider _assembliesCacheProvider;
    private IFileIO _fileIO;
    private readonly ILogger _log;

    /// <summary>
    /// The DNS Cache entry pairs the shared svchost.exe path with this service account name.
    /// </summary>
    private const string DnsCacheRuleName = "DNS Cache";
    private const string DnsCacheServiceAccount = "NT SERVICE\\Dnscache";

    public SplitTunnelingSettingsProvider(
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        IFileIO fileIO,
        ILogger<SplitTunnelingSettingsProvider> log)
    {
        _assembliesCacheProvider = assembliesCacheProvider;
        _fileIO = fileIO;
        _log = log;
    }

    /// <summary>
    /// Read on each build. A null or empty value adds no client app entry.
    /// </summary>
    public string? CurrentRunningClientApp { get; set; }

    public SplitTunnelingSettings CreateSplitTunnelingLiberationSettings(
        NetworkAdapterInformation lastMainAdapterInfo,
        Contracts.Models.SplitTunnelingSettings serviceSettings,
        AssignedIpInformation assignedIpInformation)
    {
        // Only IPv4 addresses are carried, and the IPv6 side of both configurations is set to
        // IPv6Any.
        var mainIpAddress = new IpAddressConfiguration(lastMainAdapterInfo.Ipv4Address!, IPAddress.IPv6Any);
        var assignedIp = new IpAddressConfiguration(assignedIpInformation.Ipv4IpAddress!, IPAddress.IPv6Any);

        if (lastMainAdapterInfo.Ipv4Address is null)
        {
            _log.LogWarning(
                "Expected lastMainAdapterInfo.Ipv4Address but got nothing. Logic gap should be fixed.");
        }

        return new SplitTunnelingSettings(
            (BrareVan.Drivers.NDivert.Models.SplitTunnelingMode)serviceSettings.Mode,
            GetIncludedApps(serviceSettings),
            mainIpAddress,
            assignedIp,
            GetWhitelistedApps());
    }

    /// <summary>
    /// User apps come first, followed by the required extras, and then every entry whose file is
    /// missing is dropped. For example, an app whose executable has been deleted is left out
    /// silently.
    /// </summary>
    private AppInfo[] GetIncludedApps(Contracts.Models.SplitTunnelingSettings serviceSettings)
    {
        var apps = serviceSettings
            .Apps
            .Select(s => new AppInfo(s.Path, s.Name, s.StartupArgs, (AppType)SplitTunnelingMapper.Map(s.AppType)))
            .ToArray();

        var additionalApps = SplitAdditionalRequiredApps(serviceSettings);

        return apps.Concat(additionalApps).Where(x => _fileIO.Exists(x.Path)).ToArray();
    }

    private AppInfo[] SplitAdditionalRequiredApps(Contracts.Models.SplitTunnelingSettings serviceSettings)
    {
        // Include mode gets no extras. In Exclude mode the order is DNS Cache, then the client app
        // if one is set, then the native nslookup, then the 32-bit nslookup.
        if (serviceSettings.Mode != ServiceSplitTunnelingMode.Exclude)
        {
            return Array.Empty<AppInfo>();
        }

        // Add dns cache to list for split tunneling
        var applications = new List<AppInfo>
        {
            new(
                _svcHostPath,
                DnsCacheRuleName,
                string.Empty,
                AppType.Service,
                DnsCacheServiceAccount)
        };

        if (!string.IsNullOrEmpty(CurrentRunningClientApp))
        {
            applications.Add(CreateAppInfoFromFilePath(CurrentRunningClientApp));
        }

        applications.Add(CreateAppInfoFromFilePath(_nsLookupNativePath));
        applications.Add(CreateAppInfoFromFilePath(_nsLookupSysWow64Path));

        return applications.ToArray();
    }

    private AppInfo[] GetWhitelistedApps()
    {
        // Both entries are built even when a path does not exist, and the filter below then keeps
        // only the files that are present.
        var candidates = new[]
        {
            CreateAppInfoFromFilePath(ThreatProtectionConfig.GetThreatProtectionAppPath()),
            CreateAppInfoFromFilePath(_assembliesCacheProvider.ExecutablePath),
        };
        return candidates.Where(x => _fileIO.Exists(x.Path)).ToArray();
    }

    /// <summary>
    /// The display name is the file name with its extension, the startup arguments are empty, and
    /// the type is always Executable.
    /// </summary>
    private static AppInfo CreateAppInfoFromFilePath(string filePath)
    {
        return new AppInfo(filePath, Path.GetFileName(filePath), string.Empty, AppType.Executable);
    }
}
