/*
 * Checks and, where needed, installs two Telio DLL variants, Full then Lite, into the entry
 * assembly's directory. For each variant, InstallDll asks the DLL installer whether the file
 * exists and is identical, and installs it if either check fails. It returns a tuple that the base
 * class's logging helpers turn into debug logs, an analytics event, or a crash report. Exceptions
 * are caught per variant, so a failure with Full does not stop the Lite attempt.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.InProcess;
using BrareVan.LibTelio.Common;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Shared;

namespace LorbeRel.Service.SelfHealing
{
    public class TelioTunnelDllInstaller : TunnelDllInstallerBase, ITunnelDllInstaller
    {
        private readonly ITelioDllInstaller _dllInstaller;

        public TelioTunnelDllInstaller(
            ITelioDllInstaller dllInstaller,
            ITelioAnalytics telioAnalytics,
            ICrashReporter crashReporter,
            ILoggerFactory loggerFactory)
            : base(telioAnalytics, crashReporter, loggerFactory.CreateLogger<TelioTunnelDllInstaller>())
        {
            _dllInstaller = dllInstaller;
        }

        /// <summary>
        /// Both variants use "." as the subdirectory, so they land directly in the entry assembly
        /// directory.
        /// </summary>
        public void InstallDlls()
        {
            InstallTelioAndDependencies(".", DllType.Full);

            InstallTelioAndDependencies(".", DllType.Lite);
        }

        private void InstallTelioAndDependencies(string dirName, DllType telioDllType)
        {
            LogInstallBeginning(telioDllType.ToString());
            var (wasInstalledAndCorrect, installResult, fileName) = InstallDll(dirName, telioDllType);
            LogInstallResult(fileName, wasInstalledAndCorrect, installResult);
        }

        /// <summary>
        /// Returns (true, false) when the DLL was already present and identical, (false,
        /// installResult) after an install attempt that did not throw, and (false, false) when any
        /// exception occurred. The caller's LogInstallResult reads these values.
        /// </summary>
        private (bool wasInstalledAndCorrect, bool installResult, string fileName) InstallDll(string directoryName, DllType telioDllType)
        {
            var dllName = _dllInstaller.FullDllName(telioDllType);
            try
            {
                var serviceDllDir = System.IO.Path.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), directoryName);
                // The directory is created before the state check so that both the check and the
                // install work against an existing folder.
                serviceDllDir.EnsureDirectoryExists();
                var (fileExists, isCorrectFile) = _dllInstaller.IsDllInstalled(serviceDllDir, telioDllType);
                LogInstallStateCheck(dllName, fileExists, isCorrectFile);
                // A missing file or one that differs from the expected content both lead to a
                // reinstall.
                if (!fileExists || !isCorrectFile)
                {
                    var result = _dllInstaller.InstallDll(serviceDllDir, telioDllType);
                    if (!result.IsSuccess)
                    {
                        // Throwing here sends a failed install into the catch block. It then
                        // produces an error log and a crash report, and after that the caller's
                        // LogInstallResult also sends a "Failed to install" analytics error.
                        throw new ResultException(
                            $"LoadLibrary. Failing install dll: '{dllName}'. Reason: {result.ErrorMessage}.",
                            ErrorCode.GetSystemInfoResultFailed
                        );
                    }

                    // installResult comes from the result's bool conversion.
                    return (false, (bool)result, dllName);
                }

                return (true, false, dllName);
            }
            catch (Exception ex)
            {
                LogInstallException(dllName, ex);
                return (false, false, dllName);
            }
        }
    }
}
