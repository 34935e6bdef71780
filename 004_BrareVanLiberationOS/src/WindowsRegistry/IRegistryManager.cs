/*
 * Contract for reading and writing Windows registry values and subkeys. One set of members fixes
 * the hive in the method name (local machine, current user, the users hive, classes root); a
 * second set takes the root RegistryKey as an argument, so any hive can be used. Paths are
 * relative to the hive, with registryKey naming the value or subkey under registryPath. Values
 * cross the interface as object, so callers must cast what they read to the type they expect.
 */
namespace BrareVan.Liberation.OS.WindowsRegistry;

using System.Collections.Generic;
using Microsoft.Win32;

public interface IRegistryManager
{
    object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void SetLocalMachineRegistryValue(
        string registryPath,
        string registryKey,
        object registryValue,
        RegistryValueKind registryValueKind = RegistryValueKind.Unknown);

    object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue);

    object GetUsersRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void SetUsersRegistryValue(string registryPath, string registryKey, object registryValue);

    string[] GetLocalMachineSubKeys(string registryPath);

    string[] GetCurrentUserSubKeys(string registryPath);

    void CreateClassesRootRegistrySubkey(string registryPath, string registryKey);

    void SetClassesRootRegistryValue(string registryPath, string registryKey, object registryValue);

    object GetClassesRootRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void DeleteClassesRootRegistrySubKeyTree(string registryKey);

    void DeleteRegistrySubkeyTree(RegistryKey registryRoot, string registryKey);

    object GetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey, object? defaultValue);

    /// <summary>
    /// Value names are taken as params, so callers can list them inline, and the results come back
    /// in a dictionary keyed by name.
    /// </summary>
    Dictionary<string, object> GetRegistryValues(RegistryKey registryRoot, string registryPath, params string[] registryKeys);

    string GetLastSubkeyName(RegistryKey registryRoot, string registryPath);

    void SetRegistryValue(
        RegistryKey registryRoot,
        string registryPath,
        string registryKey,
        object registryValue,
        RegistryValueKind registryValueKind = RegistryValueKind.Unknown);

    void SetRegistryValues(RegistryKey registryRoot, string registryPath, Dictionary<string, object> registryData);

    void CreateRegistrySubkey(RegistryKey registryRoot, string pathToSubkey);

    /// <summary>
    /// The root is nullable here and in GetSubKeys, unlike the other root-taking members.
    /// </summary>
    void DeleteRegistryValue(RegistryKey? registryRoot, string registryPath, string registryKey);

    string[] GetSubKeys(RegistryKey? registryRoot, string registryPath);

    bool SubTreeExists(RegistryKey key, string subKey);
}
