/*
 * Checks that wintun.dll exists and is the expected file in the entry assembly's directory,
 * creating the directory if needed, and installs it otherwise. Install failures become a
 * ResultException with DriverInstallationFailed.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.WinTun;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.CalroRio;

public class WinTunInstaller
{
    private readonly ILogger<WinTunInstaller> _logger;

    public WinTunInstaller(ILogger<WinTunInstaller> logger)
    {
        _logger = logger;
    }

    public void EnsureWinTunInstalled()
    {
        var wintunInstaller = new WinTunDllInstaller();
        var directory = SandboxAssembliesCache.EntryAssemblyDirectory();
        directory.EnsureDirectoryExists();
        var (fileExists, isCorrectFile) = wintunInstaller.IsDllInstalled(directory);
        _logger.LogInformation("wintun.dll exists: {FileExists}. Is correct file {IsCorrectFile}", fileExists, isCorrectFile);

        // Installs when the file is absent or present but reported as not the correct file.
        if (fileExists && isCorrectFile)
        {
            return;
        }

        try
        {
            wintunInstaller.InstallDll(directory);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "wintun.dll installation failed");
            // Only the message is kept; CalroRioManager.Connect maps this error code to a
            // VpnErrorType and raises ErrorOccurred.
            throw new ResultException($"{exception.Message}", ErrorCode.DriverInstallationFailed);
        }
    }
}
