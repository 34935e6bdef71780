/*
 * Checks the services keys of the current control set and of ControlSet001 for a fixed list of
 * driver names, and reports which of them are present as one prefixed line per set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using BrareVan.Liberation.Diagnostics.Core;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class ThreatProtectionDiagnostics : IDiagnostics
{
    private const string CurrentBootRegistryPath = @"SYSTEM\CurrentControlSet\Services";
    private const string LastBootRegistryPath = @"SYSTEM\ControlSet001\Services";

    /// <summary>
    /// Compared case-insensitively against registry subkey names, and reported in this order and
    /// spelling.
    /// </summary>
    private readonly string[] _registeredAppsSubKeys = new string[]
        { "eppwfp", "gpfltdrv", "fpnetcon", "swi_callout", "iwdmwfp", "epfwwfp", "epfwwfpr", "aswstm", "fsni", "bdfwfpf_pc", "bdfwfpf", "BdDci", "acsock", "nisdrv", "symnets", "amoncdw7", "amoncdw8", "webssx" };

    public Task<IEnumerable<string>> Output() => Task.FromResult(CollectDiagnostics());

    private IEnumerable<string> CollectDiagnostics()
    {
        yield return GetInstalledDrivers(CurrentBootRegistryPath, "CurrentBootDrivers");
        yield return GetInstalledDrivers(LastBootRegistryPath, "LastBootDrivers");
    }

    private string GetInstalledDrivers(string registryPath, string prefix)
    {
        var registryInformation = prefix + ": ";
        try
        {
            // Both sides are lowercased, so a subkey named BDDCI matches the listed BdDci, which
            // is printed as listed.
            string[] subKeysOfRegisteredDrivers = GetLocalMachineSubKeys(registryPath).Select(x => x.ToLower()).ToArray();
            if (subKeysOfRegisteredDrivers.Length == 0)
            {
                // A missing key, no subkeys or any exception all give just the prefix, for example
                // LastBootDrivers: with nothing after it.
                return registryInformation;
            }

            var driversInRegistry = _registeredAppsSubKeys.Where(driverName => subKeysOfRegisteredDrivers.Contains(driverName.ToLower()));
            // Names are comma-joined without spaces, for example CurrentBootDrivers: fsni,acsock.
            return registryInformation + string.Join(",", driversInRegistry);
        }
        catch { return registryInformation; }
    }

    private static string[] GetLocalMachineSubKeys(string registryPath)
    {
        using RegistryKey? selectedRegistryKey = Registry.LocalMachine.OpenSubKey(registryPath);
        return selectedRegistryKey == null ? new string[0] : selectedRegistryKey.GetSubKeyNames();
    }
}
