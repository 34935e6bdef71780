namespace BrareVan.Liberation.OS.WindowsRegistry;

using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

/// <summary>
/// IRegistryManager over Microsoft.Win32.Registry. Reads of a missing key or value give the
/// default; writes create the key when it is missing.
/// </summary>
public class WindowsRegistryManager : IRegistryManager
{
    public object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
        GetRegistryValue(Registry.LocalMachine, registryPath, registryKey, defaultValue);

    public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue,
        RegistryValueKind registryValueKind = RegistryValueKind.Unknown) =>
        SetRegistryValue(Registry.LocalMachine, registryPath, registryKey, registryValue, registryValueKind);

    public object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
        GetRegistryValue(Registry.CurrentUser, registryPath, registryKey, defaultValue);

    public void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue) =>
        SetRegistryValue(Registry.CurrentUser, registryPath, registryKey, registryValue);

    public object GetUsersRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
        GetRegistryValue(Registry.Users, registryPath, registryKey, defaultValue);

    public void SetUsersRegistryValue(string registryPath, string registryKey, object registryValue) =>
        SetRegistryValue(Registry.Users, registryPath, registryKey, registryValue);

    public string[] GetLocalMachineSubKeys(string registryPath) => GetSubKeys(Registry.LocalMachine, registryPath);

    public string[] GetCurrentUserSubKeys(string registryPath) => GetSubKeys(Registry.CurrentUser, registryPath);

    public void CreateClassesRootRegistrySubkey(string registryPath, string registryKey) =>
        CreateRegistrySubkey(Registry.ClassesRoot, $@"{registryPath}\{registryKey}");

    public void SetClassesRootRegistryValue(string registryPath, string registryKey, object registryValue) =>
        SetRegistryValue(Registry.ClassesRoot, registryPath, registryKey, registryValue);

    public object GetClassesRootRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
        GetRegistryValue(Registry.ClassesRoot, registryPath, registryKey, defaultValue);

    public void DeleteClassesRootRegistrySubKeyTree(string registryKey) =>
        DeleteRegistrySubkeyTree(Registry.ClassesRoot, registryKey);

    public void DeleteRegistrySubkeyTree(RegistryKey registryRoot, string registryKey) =>
        registryRoot.DeleteSubKeyTree(registryKey, throwOnMissingSubKey: false);

    public object GetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey, object? defaultValue)
    {
        using var key = registryRoot.OpenSubKey(registryPath);
        return key?.GetValue(registryKey, defaultValue) ?? defaultValue;
    }

    public Dictionary<string, object> GetRegistryValues(RegistryKey registryRoot, string registryPath, params string[] registryKeys)
    {
        using var key = registryRoot.OpenSubKey(registryPath);
        return registryKeys.ToDictionary(name => name, name => key?.GetValue(name));
    }

    public string GetLastSubkeyName(RegistryKey registryRoot, string registryPath)
    {
        using var key = registryRoot.OpenSubKey(registryPath);
        return key?.Name.Split('\\').Last();
    }

    public void SetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey, object registryValue,
        RegistryValueKind registryValueKind = RegistryValueKind.Unknown)
    {
        using var key = registryRoot.CreateSubKey(registryPath, writable: true);
        key.SetValue(registryKey, registryValue, registryValueKind);
    }

    public void SetRegistryValues(RegistryKey registryRoot, string registryPath, Dictionary<string, object> registryData)
    {
        using var key = registryRoot.CreateSubKey(registryPath, writable: true);
        foreach (var (name, value) in registryData)
        {
            key.SetValue(name, value);
        }
    }

    public void CreateRegistrySubkey(RegistryKey registryRoot, string pathToSubkey) =>
        registryRoot.CreateSubKey(pathToSubkey)?.Dispose();

    public void DeleteRegistryValue(RegistryKey? registryRoot, string registryPath, string registryKey)
    {
        using var key = (registryRoot ?? Registry.LocalMachine).OpenSubKey(registryPath, writable: true);
        key?.DeleteValue(registryKey, throwOnMissingValue: false);
    }

    public string[] GetSubKeys(RegistryKey? registryRoot, string registryPath)
    {
        using var key = (registryRoot ?? Registry.LocalMachine).OpenSubKey(registryPath);
        return key?.GetSubKeyNames() ?? [];
    }

    public bool SubTreeExists(RegistryKey key, string subKey)
    {
        using var subTree = key.OpenSubKey(subKey);
        return subTree != null;
    }
}
