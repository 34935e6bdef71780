/*
 * Installs, stops, queries and removes kernel driver services through the Windows Service Control
 * Manager, and runs pnputil and netcfg via cmd.exe for INF installs and network configuration.
 * Each SCM method opens its own manager handle through GetServiceManager and disposes it with
 * using, so no handle outlives a call. StopDriver and Uninstall send their request, then poll
 * every 500 ms for up to 30 s until the service is stopped or gone, and throw TimeoutException if
 * it is not. Child processes get at most 30 s each, and a timeout is reported as failure rather
 * than thrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using BrareVan.Utils.Drivers.Helpers;
using BrareVan.Utils.Drivers.PnpUtil;
using Windows.Win32;
using Windows.Win32.System.Services;

namespace BrareVan.Utils.Drivers;

[SupportedOSPlatform("windows5.1.2600")]
public class DriverInstaller : IDriverInstaller
{
    /// <summary>
    /// Absolute paths under the system directory, so cmd.exe and netcfg.exe are not looked up
    /// through PATH or the working directory.
    /// </summary>
    private readonly string _cmdPath = Path.Combine(Environment.SystemDirectory, "cmd.exe");
    private readonly string _netcfgPath = Path.Combine(Environment.SystemDirectory, "netcfg.exe");

    /// <summary>
    /// Shared limit for WaitForServiceStop and WaitUntilServiceDeleted; with the 500 ms sleep that
    /// comes to about 60 polls.
    /// </summary>
    private static readonly TimeSpan _stateTransitionTimeout = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan _sleepInterval = TimeSpan.FromMilliseconds(500);

    private const int InstallProcessWaitingPeriodInMilliseconds = 30000;

    // ERROR_SERVICE_MARKED_FOR_DELETE
    private const int ErrorMarkedForDeleteCode = 1072;

    // STANDARD_RIGHTS_REQUIRED combined with query/change config, query status, enumerate dependents, start and stop rights
    private const uint ServiceControlAccess = 0xF003F;

    /// <summary>
    /// A service marked for deletion still counts as installed; any other open failure, including a
    /// missing service, gives false.
    /// </summary>
    public bool IsInstalled(string serviceName)
    {
        if (string.IsNullOrWhiteSpace(serviceName))
        {
            throw new ArgumentNullException(nameof(serviceName));
        }

        using var scm = GetServiceManager();
        using var service = PInvoke.OpenService(
            scm,
            serviceName,
            (uint)ACCESS_OBJECT_FLAGS.SERVICE_QUERY_STATUS);

        if (!service.IsInvalid)
        {
            return true;
        }

        var error = Marshal.GetLastWin32Error();

        // ERROR_SERVICE_MARKED_FOR_DELETE
        return error == ErrorMarkedForDeleteCode;
    }

    public void Install(DriverServiceConfig driverServiceConfig)
    {
        using var scm = GetServiceManager();
        // Dependencies become the double-null-terminated list that CreateService expects, and a
        // null array yields an empty list. The uint config fields are cast straight to Win32 enum
        // types, so they must already hold valid raw values.
        using var service = PInvoke.CreateService(scm,
            driverServiceConfig.Name,
            driverServiceConfig.DisplayName,
            (uint)driverServiceConfig.Access,
            (ENUM_SERVICE_TYPE)driverServiceConfig.Type,
            (SERVICE_START_TYPE)driverServiceConfig.StartType,
            (SERVICE_ERROR)driverServiceConfig.ErrorControlType,
            driverServiceConfig.SysPath,
            driverServiceConfig.LoadOrderGroup,
            driverServiceConfig.Dependencies.ToNullTerminatedStringArray(),
            null, // service-account (required for SERVICE_WIN32_OWN_PROCESS)
            null); // password (required for SERVICE_WIN32_OWN_PROCESS)

        if (service.IsInvalid)
        {
            var error = Marshal.GetLastWin32Error();
            throw new Win32Exception(error);
        }
    }

    public void StopDriver(string serviceName)
    {
        if (string.IsNullOrWhiteSpace(serviceName))
        {
            throw new ArgumentNullException(nameof(serviceName));
        }

        using var scm = GetServiceManager();
        using var service = PInvoke.OpenService(
            scm,
            serviceName,
            ServiceControlAccess);

        if (service.IsInvalid)
        {
            throw new InvalidOperationException("Failed to open service: " + serviceName);
        }

        // The returned status is discarded, since WaitForServiceStop queries it again. A service
        // that is not running makes ControlService fail, and that failure is thrown as
        // Win32Exception.
        var succeededStopService = PInvoke.ControlService(service, (uint)SERVICE_CONTROL.SERVICE_CONTROL_STOP, out var _);
        if (!succeededStopService)
        {
            var error = Marshal.GetLastWin32Error();
            throw new Win32Exception(error);
        }

        WaitForServiceStop(service);
    }

    /// <summary>
    /// Deleting twice is tolerated: ERROR_SERVICE_MARKED_FOR_DELETE from either OpenService or
    /// DeleteService counts as success, and the wait still runs.
    /// </summary>
    public void Uninstall(string serviceName)
    {
        if (string.IsNullOrWhiteSpace(serviceName))
        {
            throw new ArgumentNullException(nameof(serviceName));
        }

        // Both handles are closed when this block ends, before waiting. The SCM removes a service
        // only after every handle to it is closed, so waiting while holding them would run into
        // the timeout.
        using (var scm = GetServiceManager())
        {
            using var service = PInvoke.OpenService(
                scm,
                serviceName,
                (uint)ACCESS_OBJECT_FLAGS.SERVICE_ALL_ACCESS);

            if (!service.IsInvalid)
            {
                if (!PInvoke.DeleteService(service))
                {
                    var error = Marshal.GetLastWin32Error();

                    // ERROR_SERVICE_MARKED_FOR_DELETE (might be raised, when service is removed twice)
                    if (error != ErrorMarkedForDeleteCode)
                    {
                        throw new Win32Exception(error);
                    }
                }
            }
            else
            {
                // Any other open failure, including a service that does not exist, is wrapped in
                // InvalidOperationException.
                var error = Marshal.GetLastWin32Error();

                if (error != ErrorMarkedForDeleteCode)
                {
                    throw new InvalidOperationException(
                        $"Failed to open service '{serviceName}' on uninstall: Win32 error {error}",
                        new Win32Exception(error)
                    );
                }
            }
        }

        WaitUntilServiceDeleted(serviceName);
    }

    /// <summary>
    /// With installDevice, /install also installs the package on matching devices. Exit codes
    /// outside PnpUtilExitCode are cast through unchanged.
    /// </summary>
    public DriverInstallationResult InstallDriverFromInf(string path, bool installDevice = true)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentNullException(nameof(path));
        }

        // A quote would end the quoted path early and split it into separate cmd.exe arguments, so
        // such paths are refused.
        if (path.Contains('"'))
        {
            throw new ArgumentException("Path must not contain double quotes.", nameof(path));
        }

        // Wrap arguments in double quotes, as is expected by cmd.exe; one level of
        // double quotes will be removed during cmd.exe's parsing.
        var arguments = "/C pnputil /add-driver \"" + path + "\"" + (installDevice ? " /install" : string.Empty);

        using var process = new Process();
        process.StartInfo = new ProcessStartInfo
        {
            WindowStyle = ProcessWindowStyle.Hidden,
            FileName = _cmdPath,
            Arguments = arguments,
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardError = true,
        };
        process.Start();
        process.BeginErrorReadLine();

        // If pnputil is still running after 30 seconds, the install is reported as failed, since
        // ExitCode cannot be read yet.
        if (!process.WaitForExit(InstallProcessWaitingPeriodInMilliseconds))
        {
            return new DriverInstallationResult { ExitCode = PnpUtilExitCode.Failed };
        }

        return new DriverInstallationResult
        {
            ExitCode = (PnpUtilExitCode)process.ExitCode,
        };
    }

    /// <summary>
    /// Returns true only when netcfg exits with code 0 within 30 s. The args are appended unquoted,
    /// so callers must quote any value that contains spaces.
    /// </summary>
    public bool StartNetcfgProcess(string args, string workingDirectory)
    {
        using var process = new Process();

        var arguments = "/C " + _netcfgPath + " " + args;

        process.StartInfo = new ProcessStartInfo
        {
            WindowStyle = ProcessWindowStyle.Hidden,
            FileName = _cmdPath,
            Arguments = arguments,
            WorkingDirectory = workingDirectory,
            CreateNoWindow = true,
            UseShellExecute = false,
        };

        process.Start();
        var isFinished = process.WaitForExit(InstallProcessWaitingPeriodInMilliseconds);
        if (!isFinished)
        {
            return false;
        }

        return process.ExitCode == 0;
    }

    /// <summary>
    /// Fetch Service Control Manager handle.
    /// </summary>
    /// <returns>SCM hander. If failed to open - throws InvalidOperationException</returns>
    private static CloseServiceHandleSafeHandle GetServiceManager()
    {
        // Null machine and database names select the local active services database.
        // SC_MANAGER_ALL_ACCESS covers CreateService, which normally needs an elevated process.
        var scm = PInvoke.OpenSCManager(null, null, (uint)ACCESS_OBJECT_FLAGS.SC_MANAGER_ALL_ACCESS);
        if (!scm.IsInvalid)
        {
            return scm;
        }

        throw new InvalidOperationException(
            "Failed to open Service Control Manager.",
            new Win32Exception(Marshal.GetLastWin32Error())
        );
    }

    /// <summary>
    /// Polls every 500 ms, and throws on a failed query or after 30 s. Example: a service that
    /// stops at 1.2 s is seen stopped on the fourth query, at about 1.5 s.
    /// </summary>
    private static void WaitForServiceStop(SafeHandle service)
    {
        var sw = Stopwatch.StartNew();

        while (sw.Elapsed < _stateTransitionTimeout)
        {
            var succeededQueryService = PInvoke.QueryServiceStatus(service, out var status);
            if (!succeededQueryService)
            {
                var error = Marshal.GetLastWin32Error();
                throw new Win32Exception(error);
            }

            if (status.dwCurrentState == SERVICE_STATUS_CURRENT_STATE.SERVICE_STOPPED)
            {
                return;
            }

            // Service is not stopped; wait for a while and refetch state again
            Thread.Sleep(_sleepInterval);
        }

        throw new TimeoutException("Failed to stop driver: timeout has been exceeded.");
    }

    /// <summary>
    /// A successful open or ERROR_SERVICE_MARKED_FOR_DELETE means deletion is still pending,
    /// ERROR_SERVICE_DOES_NOT_EXIST ends the wait, and any other error is thrown.
    /// </summary>
    private static void WaitUntilServiceDeleted(string serviceName)
    {
        var sw = Stopwatch.StartNew();

        while (sw.Elapsed < _stateTransitionTimeout)
        {
            // Each poll gets a fresh SCM handle, closed before the sleep, so the poll itself does
            // not hold the service open.
            using (var scm = GetServiceManager())
            {
                using var service = PInvoke.OpenService(
                    scm,
                    serviceName,
                    (uint)ACCESS_OBJECT_FLAGS.SERVICE_QUERY_STATUS);

                var failedToOpenService = service.IsInvalid;
                var error = failedToOpenService ? Marshal.GetLastWin32Error() : 0;

                if (failedToOpenService)
                {
                    // ERROR_SERVICE_DOES_NOT_EXIST
                    if (error == 0x424)
                    {
                        return; // service no longer exists -> delete complete
                    }

                    // ERROR_SERVICE_MARKED_FOR_DELETE - keep waiting
                    if (error != ErrorMarkedForDeleteCode)
                    {
                        throw new Win32Exception(error, "OpenService failed unexpectedly");
                    }
                }
            }

            Thread.Sleep(_sleepInterval);
        }

        throw new TimeoutException(
            $"Service '{serviceName}' was not fully deleted within {_stateTransitionTimeout}.");
    }
}
