/*
 * Checks for wintun.dll in the entry assembly's directory and installs it there unless it is
 * already present and shared. The result is logged through the base class, and nothing is thrown.
 * The result pair means: (true, false) when already present and shared, (false, true) when
 * installed now, and (false, false) when an exception occurred.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.InProcess;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.WinTun.Common;
using LorbeRel.Shared;

namespace LorbeRel.Service.SelfHealing;

public class WinTunTunnelDllInstaller : TunnelDllInstallerBase, ITunnelDllInstaller
{
    private const string DllName = "wintun.dll";
    private readonly IDllInstaller _dllInstaller;

    public WinTunTunnelDllInstaller(IDllInstaller dllInstaller,
        ITelioAnalytics telioAnalytics,
        ICrashReporter crashReporter,
        ILoggerFactory loggerFactory)
        : base(telioAnalytics, crashReporter, loggerFactory.CreateLogger<WinTunTunnelDllInstaller>())
    {
        _dllInstaller = dllInstaller;
    }

    public void InstallDlls()
    {
        LogInstallBeginning(DllName);
        var (wasInstalled, wasUpdated) = InstallDll();
        LogInstallResult(DllName, wasInstalled, wasUpdated);
    }

    private (bool wasInstalled, bool wasUpdated) InstallDll()
    {
        try
        {
            // Combining with "." still names the entry assembly directory itself.
            var dllDirectoryPath = Path.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), ".");
            // The directory must exist before the installer inspects or writes to it.
            dllDirectoryPath.EnsureDirectoryExists();
            var (isDllFound, isDllShared) = _dllInstaller.IsDllInstalled(dllDirectoryPath);

            LogInstallStateCheck(DllName, isDllFound, isDllShared);
            // A DLL that is found but not shared, or not found, is installed again and reported as
            // updated.
            if (isDllFound && isDllShared)
            {
                return (wasInstalled: true, wasUpdated: false);
            }

            _dllInstaller.InstallDll(dllDirectoryPath);
            return (wasInstalled: false, wasUpdated: true);
        }
        catch (Exception e)
        {
            // Any failure in the check or the install is logged and reported as neither installed
            // nor updated, so InstallDlls never throws from here.
            LogInstallException(DllName, e);
            return (wasInstalled: false, wasUpdated: false);
        }
    }
}
