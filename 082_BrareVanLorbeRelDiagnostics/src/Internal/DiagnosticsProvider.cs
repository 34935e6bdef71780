/*
 * Assembles the report plan: the main DiagnosticsLog.md and two companion files,
 * InstalledSoftware.md and Drivers.md, each an ordered list of titled sections that wrap one
 * diagnostics object apiece. The diagnostics objects are built here from the injected registry,
 * OS, driver, settings and file-printing services. Their collecting happens later, when each
 * section's Output is invoked. The IncludeInstalledApps setting decides whether each file gets its
 * extra trailing sections. Building the network section also looks up the main network adapter at
 * plan time and feeds its name into the command-line check plan.
 */
using System.Linq;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.SettingsDiagnostics;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;
using BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

internal class DiagnosticsProvider : IDiagnosticsProvider
{
    /// <summary>
    /// The endpoint queried by the VPN insights section.
    /// </summary>
    private const string VpnInfoEndpoint = "https://api.provider.example/v1/helpers/ips/insights";

    private readonly ILoggerFactory _loggerFactory;
    private readonly IRegistryManager _registryManager;
    private readonly IOsInfoRetriever _osInfoRetriever;
    private readonly IDriverLookup _driverLookup;
    private readonly IFileTreePrettyPrinter _filePrettyPrinter;
    private readonly ISqliteSettings _sqliteSettings;
    private readonly DiagnosticsSettings _diagnosticsSettings;
    private readonly string _serviceUserSettingsFolder;
    /// <summary>
    /// Built once in the constructor; it is the only user of the network interface repository,
    /// which is not stored otherwise.
    /// </summary>
    private readonly MainAdapterInformationProvider _mainAdapterInformationProvider;

    public DiagnosticsProvider(
        ILoggerFactory loggerFactory,
        INetworkInterfaceRepository networkInterfaceRepository,
        IRegistryManager registryManager,
        IOsInfoRetriever osInfoRetriever,
        IDriverLookup driverLookup,
        IFileTreePrettyPrinter filePrettyPrinter,
        ISqliteSettings sqliteSettings,
        DiagnosticsSettings diagnosticsSettings,
        string serviceUserSettingsFolder)
    {
        _loggerFactory = loggerFactory;
        _registryManager = registryManager;
        _osInfoRetriever = osInfoRetriever;
        _driverLookup = driverLookup;
        _filePrettyPrinter = filePrettyPrinter;
        _sqliteSettings = sqliteSettings;
        _diagnosticsSettings = diagnosticsSettings;
        _serviceUserSettingsFolder = serviceUserSettingsFolder;
        _mainAdapterInformationProvider = new(
            loggerFactory.CreateLogger<MainAdapterInformationProvider>(),
            networkInterfaceRepository);
    }

    /// <summary>
    /// Each call builds a new plan with new diagnostics objects and repeats the main adapter
    /// lookup.
    /// </summary>
    public ReportPlan CreateReportPlan()
    {
        var steps = new ReportPlan(
            MainFile: new FilePlan(
                FileName: "DiagnosticsLog.md",
                Title: "LorbeRel Diagnostics Report",
                Sections: CreateMainSections()),
            CompanionFiles: new[]
        {
            new FilePlan(
                    FileName: "InstalledSoftware.md",
                    Title: "Installed Software",
                    Sections: CreateInstalledSoftwareSections()),
            new FilePlan(
                    FileName: "Drivers.md",
                    Title: "Drivers and Devices",
                    Sections: CreateDriverSections())
        });

        return steps;
    }

    private SectionPlan[] CreateMainSections()
    {
        // Thirteen sections are always present; with IncludeInstalledApps on, the antivirus
        // network driver section is appended as the fourteenth.
        return AppendIfInstalledAppsIncluded(
            [
                new SectionPlan("NDivert Split-Tunneling Driver",
                    new NDivertDiagnostics(_driverLookup, new ServiceStatusReader())),
                new SectionPlan("Graphics Cards (GPU)",
                    new GpuDiagnostics()),
                new SectionPlan("Processors (CPU)",
                    new CpuDiagnostics()),
                new SectionPlan("LorbeRel App Version",
                    new InstalledAppVersion(new InstalledAppInfoProvider(_registryManager))),
                new SectionPlan("Visual C++ Runtime",
                    new VisualCRedistributableDiagnostics(_registryManager)),
                new SectionPlan("System Service Settings",
                    new SystemSettingsDiagnostics(_serviceUserSettingsFolder, _loggerFactory)),
                new SectionPlan("LorbeRel App Settings",
                    new SettingsDiagnostics(_sqliteSettings)),
                new SectionPlan("Network Connectivity Checks",
                    new DiagnosticOutputs.CommandLineDiagnostics(
                        _loggerFactory.CreateLogger<DiagnosticOutputs.CommandLineDiagnostics>(),
                        CreateCommandLineDiagnosticsPlan())),
                new SectionPlan("Operating System",
                    new OsDiagnostics(_registryManager, _osInfoRetriever)),
                new SectionPlan("VPN Connection Insights",
                    new VpnDiagnostics(new HttpClient(), VpnInfoEndpoint)),
                new SectionPlan("Background Update Service (MelranexUpdaterService)",
                    new UpdateServiceDiagnostics(_registryManager)),
                new SectionPlan("Meshnet Prerequisites",
                    new MeshnetDiagnostics(_registryManager)),
                new SectionPlan("gRPC Communication Pipes",
                    new GrpcPipesDiagnostics()),
            ],
            new SectionPlan("Third-Party Antivirus Network Drivers",
                new ThreatProtectionDiagnostics(_registryManager)));
    }

    private SectionPlan[] CreateInstalledSoftwareSections()
    {
        // With the setting off only the installation files section remains; with it on, antivirus
        // and installed applications follow it, making three.
        return AppendIfInstalledAppsIncluded(
            [
                new SectionPlan("LorbeRel Installation Files",
                    new InstalledAppFiles(_filePrettyPrinter, _diagnosticsSettings.FoldersPaths.Select(path => (FolderToScan)path).ToArray(), _diagnosticsSettings.EnumerateSubFolders)),
            ],
            new SectionPlan("Antivirus Software",
                new AntivirusDiagnostics()),
            new SectionPlan("Installed Applications",
                new InstalledApps(new InstalledAppsRetriever(_registryManager))));
    }

    private SectionPlan[] CreateDriverSections()
    {
        // Gives one section, or two with the driver store after the network devices.
        return AppendIfInstalledAppsIncluded(
            [new SectionPlan("Network Devices (pnputil)", new NetworkDeviceDiagnostics())],
            new SectionPlan("Windows Driver Store (pnputil)", new DriverStoreDiagnostics()));
    }

    /// <summary>
    /// Extra sections are only added at the end, so the base sections keep their order; with the
    /// setting off the given array is returned unchanged.
    /// </summary>
    private SectionPlan[] AppendIfInstalledAppsIncluded(SectionPlan[] sections, params SectionPlan[] installedAppsSections)
    {
        return !_diagnosticsSettings.IncludeInstalledApps
            ? sections
            : [.. sections, .. installedAppsSections];
    }

    private CommandLineDiagnostics.CommandDescription[] CreateCommandLineDiagnosticsPlan()
    {
        // Takes the first filtered interface; FirstOrDefault yields null when there is none, and
        // the null name then makes CreatePlan skip the netsh adapter query.
        var mainNetworkInterface = _mainAdapterInformationProvider.GetMainNetworkInterface().FilteredInterfaces.FirstOrDefault();
        var mainNetworkInterfaceName = mainNetworkInterface?.Name;

        // A new plan provider per call, so its command list starts empty.
        return new CommandLineDiagnostics.CommandLineDiagnosticsPlanProvider().CreatePlan(mainNetworkInterfaceName);
    }
}
