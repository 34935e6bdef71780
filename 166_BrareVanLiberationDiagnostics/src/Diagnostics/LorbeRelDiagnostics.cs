/*
 * Assembles the full diagnostics archive. CreateArchive hands AppDiagnostics two lazy sequences,
 * the probes from CreateDiagnostics and the file sources from CreateDiagnosticFiles, together with
 * the logger factory, and returns the awaited result of zipping into the diagnostics folder. The
 * folders given to the constructor are only stored and passed on to the file sources. The network
 * interface repository is used only to find the main adapter, whose name goes into one netsh
 * query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticOutputs;
using BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticsFiles;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class LorbeRelDiagnostics
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly MainAdapterInformationProvider _mainAdapterInformationProvider;
    private readonly string _appLogsFolder;
    private readonly string _serviceLogsFolder;
    private readonly string _serviceUserSettingsFolder;
    private readonly string _diagnosticsFolder;
    private readonly string _userTempFolder;
    private readonly string _systemTempFolder;
    private readonly string _lorbeRelLocalDataFolder;
    private readonly string _updaterLogsFolder;
    private readonly string _recordsFolder;

    public LorbeRelDiagnostics(
        ILoggerFactory loggerFactory,
        INetworkInterfaceRepository networkInterfaceRepository,
        string appLogsFolder,
        string serviceLogsFolder,
        string serviceUserSettingsFolder,
        string diagnosticsFolder,
        string userTempFolder,
        string systemTempFolder,
        string lorbeRelLocalDataFolder,
        string updaterLogsFolder,
        string recordsFolder)
    {
        _loggerFactory = loggerFactory;
        _appLogsFolder = appLogsFolder;
        _serviceLogsFolder = serviceLogsFolder;
        _serviceUserSettingsFolder = serviceUserSettingsFolder;
        _diagnosticsFolder = diagnosticsFolder;
        _userTempFolder = userTempFolder;
        _systemTempFolder = systemTempFolder;
        _lorbeRelLocalDataFolder = lorbeRelLocalDataFolder;
        _updaterLogsFolder = updaterLogsFolder;
        // The provider is built once per instance and consulted each time CreateDiagnostics is
        // enumerated.
        _mainAdapterInformationProvider = new MainAdapterInformationProvider(
            _loggerFactory.CreateLogger<MainAdapterInformationProvider>(), networkInterfaceRepository);
        _recordsFolder = recordsFolder;
    }

    public async Task<string> CreateArchive(DiagnosticsSettings settings)
    {
        // Both sequences come from iterator methods, so no probe object exists until
        // AppDiagnostics enumerates them, and each enumeration builds fresh instances.
        var appDiagnostics = new AppDiagnostics(CreateDiagnostics(settings), CreateDiagnosticFiles(), _loggerFactory);
        return await appDiagnostics.CreateZip(_diagnosticsFolder);
    }

    private IEnumerable<IDiagnostics> CreateDiagnostics(DiagnosticsSettings settings)
    {
        // These lines run only when enumeration starts, not when CreateDiagnostics is called.
        string sysPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
        // This is the first filtered interface or null; with null, the netsh argument ends with an
        // empty name.
        NetworkInterface? mainInterface = _mainAdapterInformationProvider.GetMainNetworkInterface()
            .FilteredInterfaces.FirstOrDefault();
        var commandLineLogger = _loggerFactory.CreateLogger<CommandLineDiagnostics>();
        var settingsLogger = _loggerFactory.CreateLogger<SettingsDiagnostics>();

        // The yield order is the order in which AppDiagnostics receives the probes.
        yield return new PacketDivertDiagnostics();
        yield return new GpuDiagnostics();
        yield return new CpuDiagnostics();
        yield return new InstalledAppVersion();
        yield return new SettingsDiagnostics(settingsLogger, settings.SettingsBasePath, settings.IncludeInstalledApps);
        // Each AddCommand call pairs an executable under the system folder with its arguments and
        // a description text.
        yield return new CommandLineDiagnostics(commandLineLogger, null)
            .AddCommand(sysPath + @"\sc.exe", "query \"lorberel-service\"",
                "Cheking status of lorberel-service")
            .AddCommand(sysPath + @"\ping.exe", "8.8.8.8",
                "Checking if you have internet access by pinging 8.8.8.8")
            .AddCommand(sysPath + @"\ping.exe", "8.8.8.8 -f -l 1472",
                "Checking if ping works with a specific packet size to 8.8.8.8")
            .AddCommand(sysPath + @"\ping.exe", "vpn-service.example",
                "Checking if DNS resolution works correctly by pinging vpn-service.example")
            .AddCommand(sysPath + @"\ping.exe", "api.vpn-service.example -n 1",
                "Checking if your device can reach our main servers")
            .AddCommand(sysPath + @"\ping.exe", "199.7.91.13",
                "Pinging DNS root D server")
            .AddCommand(sysPath + @"\ping.exe", "203.0.113.99",
                "Pinging CyberSec")
            .AddCommand(sysPath + @"\ping.exe", "10.8.8.1",
                "Pinging default gateway for UDP")
            .AddCommand(sysPath + @"\ping.exe", "10.7.7.1",
                "Pinging default gateway for TCP")
            .AddCommand(sysPath + @"\tracert.exe", "-d -w 100 vpn-service.example",
                "Checking if your traffic goes through the VPN tunnel (may take a minute, please wait)")
            .AddCommand(sysPath + @"\ipconfig.exe", "/all",
                "Gathering network interface configuration information ...")
            .AddCommand(sysPath + @"\netstat.exe", "-rn",
                "Gathering routing table configuration information ...")
            .AddCommand(sysPath + @"\netsh.exe", "interface ipv4 show interface " + mainInterface?.Name,
                "Gathering network interface parameters");
        yield return new OsDiagnostics();
        // A new HttpClient is made each time the sequence is enumerated.
        yield return new VpnDiagnostics(new HttpClient(), "https://api.vpn-service.example/v1/helpers/ips/insights");
        yield return new InstalledAppFiles(settings.FoldersPaths, settings.EnumerateSubFolders, true);
        // The short pnputil listing of network-class devices is always included; the full listing
        // is added below only when IncludeInstalledApps is set.
        yield return new PnputilDiagnostics(false);
        yield return new UpdateServiceDiagnostics();
        yield return new MeshnetDiagnostics();
        yield return new GrpcPipesDiagnostics();

        // The same flag is also passed to SettingsDiagnostics above, and here it gates four more
        // probes.
        if (settings.IncludeInstalledApps)
        {
            yield return new AntivirusDiagnostics();
            yield return new InstalledApps();
            yield return new PnputilDiagnostics(true);
            yield return new ThreatProtectionDiagnostics();
        }
    }

    /// <summary>
    /// Yields five file sources. LogFiles gets every log and temp folder, while feature configs and
    /// analytics both come from the local data folder, the former from its FeatureConfigs
    /// subfolder.
    /// </summary>
    private IEnumerable<IDiagnosticsFiles> CreateDiagnosticFiles()
    {
        yield return new LogFiles(_appLogsFolder, _serviceLogsFolder, _userTempFolder, _systemTempFolder,
            _updaterLogsFolder, _loggerFactory.CreateLogger<LogFiles>());
        yield return new FeatureConfigFiles(Path.Combine(_lorbeRelLocalDataFolder, "FeatureConfigs"));
        yield return new AnalyticsFiles(_lorbeRelLocalDataFolder);
        yield return new RecordFiles(_recordsFolder);
        yield return new ServiceUserSettingsFiles(_serviceUserSettingsFolder);
    }
}
