/*
 * Reports whether the MelranexUpdaterService Windows service exists. If it does, it also reports
 * the version from the service's uninstall registry entry, its state, its startup type and the
 * products registered under a registry key. Every line is built lazily while the sequence is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.Diagnostics.Core;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class UpdateServiceDiagnostics : IDiagnostics
{
    private const string UninstallRegistryPath =
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{6E35DB82-3D19-4DD6-B8CB-F082815FDE18}_is1";

    private const string RegisteredAppsRegistryPath = @"SOFTWARE\DraviRel\InstalledProducts";
    private const string DefaultValue = "Not found";

    public Task<IEnumerable<string>> Output() => Task.FromResult(CollectDiagnostics());

    /// <summary>
    /// Each read lists all services again, so one CollectDiagnostics pass queries them five times,
    /// and each line shows the service as it was at that moment.
    /// </summary>
    private ServiceController? UpdateService =>
        ServiceController.GetServices()
            .FirstOrDefault(s =>
                s.ServiceName.Equals("MelranexUpdaterService", StringComparison.OrdinalIgnoreCase));

    private string GetCurrentStatus() => UpdateService == null ? DefaultValue : UpdateService.Status.ToString();

    private string GetStartupType() => UpdateService == null ? DefaultValue : UpdateService.StartType.ToString();

    private static string GetVersion(string registryPath)
    {
        try
        {
            using RegistryKey? selectedRegistryKey = Registry.LocalMachine.OpenSubKey(registryPath);
            // A missing DisplayVersion makes GetValue return null and ToString throw; the catch
            // turns this into Not found, the same text as a missing key.
            return selectedRegistryKey == null ? DefaultValue : selectedRegistryKey.GetValue("DisplayVersion").ToString();
        }
        catch { return DefaultValue; }
    }

    private static string GetRegisteredAppsInfo(string registryPath)
    {
        try
        {
            using RegistryKey? selectedRegistryKey = Registry.LocalMachine.OpenSubKey(registryPath);
            
            if (selectedRegistryKey == null)
            {
                return DefaultValue;
            }

            var registeredAppsInfo = new StringBuilder();
            // Each subkey adds its id and name in brackets, followed by a trailing space; a key
            // without subkeys gives an empty string rather than Not found.
            foreach (var appId in selectedRegistryKey.GetSubKeyNames())
            {
                using RegistryKey? appIdKey = selectedRegistryKey.OpenSubKey(appId);
                // An app key without a Name value is reported with the default name.
                var appName = appIdKey?.GetValue("Name")?.ToString() ?? DefaultValue;
                registeredAppsInfo.Append($"{appId} (name: {appName}) ");
            }

            return registeredAppsInfo.ToString();
        }
        catch { return DefaultValue; }
    }

    private IEnumerable<string> CollectDiagnostics()
    {
        // When the service is absent, the version and the registered apps are not reported at all.
        if (UpdateService == null)
        {
            yield return "Background update service is not installed";
            yield break;
        }

        yield return "Background update service is installed";
        yield return $"Background update service version: {GetVersion(UninstallRegistryPath)}";
        yield return $"Background update service current state: {GetCurrentStatus()}";
        yield return $"Background update service startup type: {GetStartupType()}";
        yield return $"Registered apps from registry: {GetRegisteredAppsInfo(RegisteredAppsRegistryPath)}";
    }
}
