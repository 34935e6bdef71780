using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Processing;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics;

/// <summary>
/// The app part of the full reset: stops the service and ends the app and OpenVPN (taskkill),
/// deletes the app, service and report data, and starts the app again. Each command's failure is
/// logged and the next one still runs.
/// </summary>
public class AppReset(ILogger<AppReset> logger, IApplicationDataCleaner applicationDataCleaner)
{
    private static readonly string SystemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);

    public Task Shutdown() => Task.Run(() =>
    {
        Run("sc.exe", $"stop \"{Constants.ServiceName}\"");
        Run("taskkill.exe", $"/IM \"{Constants.AppExeName}\" /F");
        Run("taskkill.exe", $"/IM \"{Constants.OpenVpnName}.exe\" /F");
    });

    public void DeleteApplicationData()
    {
        applicationDataCleaner.DeleteAppData(Paths.LocalAppDataFolder);
        applicationDataCleaner.DeleteServiceData(Paths.CommonAppDataFolder);
        applicationDataCleaner.DeleteDiagnosticsReports(Paths.DiagnosticsReportsFolder);
    }

    public Task Restart(string appExeLocation) => Task.Run(() =>
    {
        Run("sc.exe", $"start \"{Constants.ServiceName}\"");
        if (!File.Exists(appExeLocation))
        {
            logger.LogWarning("App not found at {path}, not started", appExeLocation);
            return;
        }

        Process.Start(new ProcessStartInfo(appExeLocation) { UseShellExecute = true });
    });

    private void Run(string tool, string arguments)
    {
        try
        {
            var result = new ProcessStarter { TimeOut = TimeSpan.FromMinutes(1) }
                .Cmd(Path.Combine(SystemFolder, tool), true, arguments);
            logger.LogInformation("{tool} {arguments} exited with {code}", tool, arguments, result.ExitCode);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{tool} {arguments} failed", tool, arguments);
        }
    }
}
