using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;
using BrareVan.LorbeRel.Diagnostics.Internal;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics;

/// <summary>
/// Builds the diagnostics archive: the Markdown reports (tool outputs, settings, files), masked
/// copies of the logs, feature configs and drivers info, zipped into the reports folder. The
/// reports and copies go into a work folder of their own, removed once the zip is written.
/// </summary>
public class LorbeRelDiagnostics(
    ILoggerFactory loggerFactory,
    INetworkInterfaceRepository networkInterfaceRepository,
    IRegistryManager registryManager,
    IOsInfoRetriever osInfoRetriever,
    IDriverLookup driverLookup,
    IFileTreePrettyPrinter fileTreePrettyPrinter,
    ISqliteSettings sqliteSettings,
    IDirectoryEnumerator directoryEnumerator,
    string appLogsFolder,
    string serviceLogsFolder,
    string serviceUserSettingsFolder,
    string userTempFolder,
    string windowsTempFolder,
    string systemTempFolder,
    string diagnosticsReportsOutputFolder,
    string updaterLogsFolder,
    string setupApiLogPath,
    string sandboxDriverLogPath)
{
    private const string FeatureConfigsFolderName = "FeatureConfigs";
    private const string AnalyticsFileName = "fendato.db";

    public async Task<string> CreateArchive(DiagnosticsSettings settings)
    {
        var workFolder = Directory.CreateDirectory(
            Path.Combine(diagnosticsReportsOutputFolder, $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss}-work")).FullName;
        try
        {
            return await new AppDiagnostics(CreateDiagnosticFiles(settings, workFolder), loggerFactory)
                .CreateArchive(diagnosticsReportsOutputFolder);
        }
        finally
        {
            Directory.Delete(workFolder, recursive: true);
        }
    }

    private IEnumerable<IDiagnosticsFiles> CreateDiagnosticFiles(DiagnosticsSettings settings, string workFolder)
    {
        var logger = loggerFactory.CreateLogger<LorbeRelDiagnostics>();
        var helper = new LogFilesCollectionHelper(logger);
        var copyService = new CopyService(workFolder, logger);
        var provider = new DiagnosticsProvider(loggerFactory, networkInterfaceRepository, registryManager,
            osInfoRetriever, driverLookup, fileTreePrettyPrinter, sqliteSettings, settings, serviceUserSettingsFolder);

        yield return new DiagnosticsLogCreator(loggerFactory, provider, workFolder);
        yield return new LorbeRelLogsCollector(appLogsFolder, serviceLogsFolder, updaterLogsFolder, helper, copyService, logger);
        yield return new InstallerLogsCollector(userTempFolder, windowsTempFolder, systemTempFolder, setupApiLogPath, helper, copyService, logger);
        yield return new SandboxLogsCollector(sandboxDriverLogPath, userTempFolder, systemTempFolder, helper, copyService, logger);
        yield return new FeatureConfigFiles(directoryEnumerator, Path.Combine(Common.Paths.LocalAppDataFolder, FeatureConfigsFolderName));
        yield return new AnalyticsFiles(Common.Paths.CommonAppDataFolder, AnalyticsFileName);
        yield return new DriverInformationCollector(driverLookup, loggerFactory);
        // netsh's WFP export writes its file itself; off Windows there is no WFP state to export.
        if (OperatingSystem.IsWindows())
        {
            yield return new WfpRulesCollector(loggerFactory.CreateLogger<WfpRulesCollector>(), workFolder);
        }
    }
}
