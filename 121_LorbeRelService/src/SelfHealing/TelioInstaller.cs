/*
 * After service startup, applies the Telio fallback feature configuration and then checks three
 * native libraries in the entry assembly directory, writing any that are missing or differ. Each
 * library goes through InstallDllAndSendAnalytics, which calls InstallDll and reads back a tuple:
 * already correct, freshly installed, full file name. Failures are logged and sent to the crash
 * reporter instead of thrown. A static lock keeps the installs of different callers from
 * overlapping.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using DraviRel.Telio;
using DraviRel.Telio.Common;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.InProcess;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.SelfHealing;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;

namespace LorbeRel.Service.SelfHealing;

public class TelioInstaller : ITelioInstaller, IAfterStartup
{
    /// <summary>
    /// Static, so it is shared by every instance and two startups cannot write the same files at
    /// once.
    /// </summary>
    private static readonly object _lockHandlesToFree = new();
    private readonly ITelioAnalytics _telioAnalytics;
    private readonly ILorbeRelServiceFeatureConfig _serviceFeatureConfig;
    private readonly ICrashReporter _crashReporter;
    private readonly ILogger _logger;

    public TelioInstaller(
        ITelioAnalytics telioAnalytics,
        ILoggerFactory loggerFactory,
        ILorbeRelServiceFeatureConfig serviceFeatureConfig,
        ICrashReporter crashReporter)
    {
        _logger = loggerFactory.CreateLogger<TelioInstaller>();
        _telioAnalytics = telioAnalytics;
        _serviceFeatureConfig = serviceFeatureConfig;
        _crashReporter = crashReporter;
    }

    /// <summary>
    /// Returns a completed task without waiting for installation, because the async void method it
    /// calls cannot be awaited.
    /// </summary>
    public Task OnAfterStartup()
    {
        InstallTelioAndDependencies();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Async void: callers cannot observe when it finishes, so every failure must be caught inside.
    /// </summary>
    public async void InstallTelioAndDependencies()
    {
        try
        {
            // A failure here is only reported; the libraries are still checked afterwards.
            await _serviceFeatureConfig.UseTelioFallbackFromAssembly();
        }
        catch (Exception ex)
        {
            _logger.LogErrorForReport(ex, "Failed to apply Telio fallback configuration from assembly.");
            _crashReporter.Report(ex);
        }

        // Each call catches its own errors in InstallDll, so one failed library does not stop the
        // next.
        lock (_lockHandlesToFree)
        {
            InstallDllAndSendAnalytics(".", DllType.Libteliodll);
            InstallDllAndSendAnalytics(".", DllType.Libwg);
            InstallDllAndSendAnalytics(".", DllType.Libdata);
        }
    }

    /// <summary>
    /// dirName is combined with the entry assembly directory; "." means that directory itself.
    /// </summary>
    private void InstallDllAndSendAnalytics(string dirName, DllType telioDllType)
    {
        _logger.LogInformationForReport("Checking Dll {type} if it is properly setup.", telioDllType);

        var (isDllInstalled, isInstalledFromResource, dllFullName) = InstallDll(dirName, telioDllType);
        // An already correct library sends no analytics event.
        if (isDllInstalled)
        {
            _logger.LogInformationForReport("Dll '{name}' was already installed.", dllFullName);
            return;
        }

        var resultMessage = isInstalledFromResource
            ? $"Installed from resources file '{dllFullName}'"
            : $"Failed to install from resources file '{dllFullName}'";

        _logger.LogInformationForReport("Dll '{name}' was not installed, install result: {result}.", dllFullName, resultMessage);
        // The event fires for both a successful and a failed install; the task is handed to
        // SafeIgnore rather than awaited.
        _telioAnalytics.NotifyAsync(BrareVan.LorbeRel.LegacyConnection.Common.VPN.LiberationVpnAnalyticsEventType.TelioDllMissing, resultMessage).SafeIgnore(_logger);
    }

    private (bool IsDllInstalled, bool IsInstalledFromResource, string DllFullName) InstallDll(string directoryName, DllType telioDllType)
    {
        // dllFullName is read before the try block so the catch can still log and return it.
        ITelioDllInstaller telioDllInstaller = new TelioDllInstaller();
        var dllFullName = telioDllInstaller.FullDllName(telioDllType);

        try
        {
            var dllDirectory = Path.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), directoryName);
            dllDirectory.EnsureDirectoryExists();

            // check if file is already installed
            var (isDllExists, isSameDll) = telioDllInstaller.IsDllInstalled(dllDirectory, telioDllType);
            _logger.LogInformationForReport(
                "File exists: {fileExists}. Is correct file {isCorrectFile}",
                isDllExists,
                isSameDll);

            // Installs when the file is absent or present but not the same, e.g. exists=true,
            // same=false overwrites.
            if (isDllExists && isSameDll)
            {
                // no need to install
                return (IsDllInstalled: true, default, dllFullName);
            }

            Result<bool> installDllResult = telioDllInstaller.InstallDll(dllDirectory, telioDllType);
            if (!installDllResult.IsSuccess)
            {
                var message = $"LoadLibrary. Failing install dll: '{dllFullName}'. Reason: {installDllResult.ErrorMessage}.";
                // Throwing routes this failure into the catch below, which logs, reports and
                // returns (false, false, name).
                throw new ResultException(message, ErrorCode.ExecutionError);
            }

            // Reached only after a successful result, whose Result<bool> is converted to bool for
            // the tuple.
            return (IsDllInstalled: false, IsInstalledFromResource: installDllResult, dllFullName);
        }
        catch (Exception ex)
        {
            _logger.LogErrorForReport(ex, "LoadLibrary. Failing install dll: '{dllName}'", dllFullName);
            _crashReporter.Report(ex);

            return (IsDllInstalled: false, IsInstalledFromResource: false, DllFullName: dllFullName);
        }
    }
}
