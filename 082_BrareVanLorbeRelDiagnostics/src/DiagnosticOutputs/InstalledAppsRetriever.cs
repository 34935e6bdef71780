using System;
using System.Collections.Generic;
using System.Management;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

/// <summary>
/// Installed application names from the uninstall keys (64- and 32-bit), WMI Win32_Product and the
/// Windows Installer product keys.
/// </summary>
public class InstalledAppsRetriever(IRegistryManager registryManager) : IInstalledAppsRetriever
{
    private const string UninstallPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
    private const string Uninstall32Path = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
    private const string MsiProductsPath = @"SOFTWARE\Classes\Installer\Products";

    public void AddAppsFromRegistry(List<string> allApps)
    {
        AddNames(allApps, UninstallPath, "DisplayName");
        AddNames(allApps, Uninstall32Path, "DisplayName");
    }

    public void AddAppsFromWmic(List<string> allApps)
    {
        if (!OperatingSystem.IsWindows())
        {
            return;
        }

        using var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_Product");
        foreach (var product in searcher.Get())
        {
            if (product["Name"] is string name)
            {
                allApps.Add(name);
            }
        }
    }

    public void AddAppsFromMsi(List<string> allApps) => AddNames(allApps, MsiProductsPath, "ProductName");

    private void AddNames(List<string> allApps, string path, string valueName)
    {
        foreach (var subKey in registryManager.GetLocalMachineSubKeys(path) ?? [])
        {
            if (registryManager.GetLocalMachineRegistryValue($@"{path}\{subKey}", valueName, null) is string { Length: > 0 } name)
            {
                allApps.Add(name);
            }
        }
    }
}
