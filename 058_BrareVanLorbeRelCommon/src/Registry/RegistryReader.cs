using Microsoft.Win32;

namespace BrareVan.LorbeRel.Common.Registry;

public static class RegistryReader
{
    /// <summary>
    /// Fetch given registry subkey and value from HKEY_LOCAL_MACHINE registry root key
    /// </summary>
    /// <param name="subKeyPath">Subkey path</param>
    /// <param name="valueName">Value to be retrieved from registry</param>
    /// <returns>Retrieved string from registry or null if either value didn't exists or exception occured</returns>
    public static string? TryFetchLocalMachineRegistryValue(string subKeyPath, string valueName)
    {
        try
        {
            // The 64-bit view is forced so a 32-bit process reads the same keys as a 64-bit one
            // instead of the redirected ones.
            using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            using var valueKey = baseKey.OpenSubKey(subKeyPath);
            // Any value kind is turned into text with ToString, so non-string values come back in
            // their ToString form.
            return valueKey?.GetValue(valueName)?.ToString();
        }
        catch
        {
            return null;
        }
    }
}
