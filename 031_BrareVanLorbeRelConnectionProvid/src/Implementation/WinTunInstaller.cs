/*
 * Makes sure wintun.dll is present and correct in the entry assembly's directory, and installs it
 * when it is missing or mismatched. A new WinTunDllInstaller is built on each call, so nothing is
 * cached between calls.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Interfaces;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.WinTun;
using LorbeRel.Shared;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;

public class WinTunInstaller : IWinTunInstaller
{
    private readonly ILogger<IWinTunInstaller> _logger;

    public WinTunInstaller(ILogger<IWinTunInstaller> logger)
    {
        _logger = logger;
    }

    public void EnsureWinTunInstalled()
    {
        var winTunDllInstaller = new WinTunDllInstaller();
        var winTunDllDirectoryPath = SandboxAssembliesCache.EntryAssemblyDirectory();

        // The directory is created first so that both the check and the install have a place to
        // work in.
        PathExtensions.EnsureDirectoryExists(winTunDllDirectoryPath);

        (bool fileExists, bool isCorrectFile) = winTunDllInstaller.IsDllInstalled(winTunDllDirectoryPath);

        _logger.LogInformation("wintun.dll exists: {FileExists}. Is correct file {IsCorrectFile}", fileExists, isCorrectFile);

        if (fileExists && isCorrectFile)
        {
            return;
        }

        try
        {
            winTunDllInstaller.InstallDll(winTunDllDirectoryPath);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "wintun.dll installation failed");
            // Only the message and the WinTunDllCreationFailed code are passed on, while the
            // original exception is kept in the log entry above.
            throw new ResultException(e.Message, ErrorCode.WinTunDllCreationFailed);
        }
    }
}
