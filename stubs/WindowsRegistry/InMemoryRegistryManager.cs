// Stands in for the Windows registry behind IRegistryManager (Microsoft.Win32.Registry works only on Windows):
// keys and values kept in memory. Off Windows every Registry.* root is null; a null root counts as HKEY_LOCAL_MACHINE.
namespace BrareVan.Liberation.OS.WindowsRegistry;

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

public class InMemoryRegistryManager : IRegistryManager
{
    private const string LocalMachine = "HKEY_LOCAL_MACHINE";
    private const string CurrentUser = "HKEY_CURRENT_USER";
    private const string Users = "HKEY_USERS";
    private const string ClassesRoot = "HKEY_CLASSES_ROOT";

    private readonly Dictionary<string, Dictionary<string, object>> _keys = new(StringComparer.OrdinalIgnoreCase);

    private static string Path(string root, string path) => $@"{root}\{path.Trim('\\')}";

    private static string Root(RegistryKey? key) => key?.Name ?? LocalMachine;

    private object Get(string root, string path, string name, object? defaultValue) =>
        _keys.TryGetValue(Path(root, path), out var values) && values.TryGetValue(name, out var value) ? value : defaultValue!;

    private void Set(string root, string path, string name, object value)
    {
        Create(root, path);
        _keys[Path(root, path)][name] = value;
    }

    private void Create(string root, string path)
    {
        var parts = path.Trim('\\').Split('\\');
        for (var i = 1; i <= parts.Length; i++)
        {
            _keys.TryAdd(Path(root, string.Join('\\', parts.Take(i))), new(StringComparer.OrdinalIgnoreCase));
        }
    }

    private string[] SubKeys(string root, string path)
    {
        var prefix = Path(root, path) + @"\";
        return _keys.Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && !k[prefix.Length..].Contains('\\'))
            .Select(k => k[prefix.Length..]).ToArray();
    }

    private void DeleteTree(string root, string path)
    {
        var full = Path(root, path);
        foreach (var key in _keys.Keys.Where(k => k.Equals(full, StringComparison.OrdinalIgnoreCase) || k.StartsWith(full + @"\", StringComparison.OrdinalIgnoreCase)).ToList())
        {
            _keys.Remove(key);
        }
    }

    public object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null) => Get(LocalMachine, registryPath, registryKey, defaultValue);
    public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue, RegistryValueKind registryValueKind = RegistryValueKind.Unknown) => Set(LocalMachine, registryPath, registryKey, AsStored(registryValue, registryValueKind));
    public object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null) => Get(CurrentUser, registryPath, registryKey, defaultValue);
    public void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue) => Set(CurrentUser, registryPath, registryKey, registryValue);
    public object GetUsersRegistryValue(string registryPath, string registryKey, object defaultValue = null) => Get(Users, registryPath, registryKey, defaultValue);
    public void SetUsersRegistryValue(string registryPath, string registryKey, object registryValue) => Set(Users, registryPath, registryKey, registryValue);
    public string[] GetLocalMachineSubKeys(string registryPath) => SubKeys(LocalMachine, registryPath);
    public string[] GetCurrentUserSubKeys(string registryPath) => SubKeys(CurrentUser, registryPath);
    public void CreateClassesRootRegistrySubkey(string registryPath, string registryKey) => Create(ClassesRoot, $@"{registryPath}\{registryKey}");
    public void SetClassesRootRegistryValue(string registryPath, string registryKey, object registryValue) => Set(ClassesRoot, registryPath, registryKey, registryValue);
    public object GetClassesRootRegistryValue(string registryPath, string registryKey, object defaultValue = null) => Get(ClassesRoot, registryPath, registryKey, defaultValue);
    public void DeleteClassesRootRegistrySubKeyTree(string registryKey) => DeleteTree(ClassesRoot, registryKey);
    public void DeleteRegistrySubkeyTree(RegistryKey registryRoot, string registryKey) => DeleteTree(Root(registryRoot), registryKey);
    public object GetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey, object? defaultValue) => Get(Root(registryRoot), registryPath, registryKey, defaultValue);
    public Dictionary<string, object> GetRegistryValues(RegistryKey registryRoot, string registryPath, params string[] registryKeys) =>
        registryKeys.ToDictionary(name => name, name => Get(Root(registryRoot), registryPath, name, null));
    public string GetLastSubkeyName(RegistryKey registryRoot, string registryPath) =>
        _keys.ContainsKey(Path(Root(registryRoot), registryPath)) ? Path(Root(registryRoot), registryPath).Split('\\').Last() : null;
    public void SetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey, object registryValue, RegistryValueKind registryValueKind = RegistryValueKind.Unknown) =>
        Set(Root(registryRoot), registryPath, registryKey, AsStored(registryValue, registryValueKind));
    // The registry keeps a DWORD as an int (an enum written as DWORD reads back as its number).
    private static object AsStored(object value, RegistryValueKind kind) => kind == RegistryValueKind.DWord ? Convert.ToInt32(value) : value;
    public void SetRegistryValues(RegistryKey registryRoot, string registryPath, Dictionary<string, object> registryData)
    {
        foreach (var (name, value) in registryData)
        {
            Set(Root(registryRoot), registryPath, name, value);
        }
    }
    public void CreateRegistrySubkey(RegistryKey registryRoot, string pathToSubkey) => Create(Root(registryRoot), pathToSubkey);
    public void DeleteRegistryValue(RegistryKey? registryRoot, string registryPath, string registryKey)
    {
        if (_keys.TryGetValue(Path(Root(registryRoot), registryPath), out var values))
        {
            values.Remove(registryKey);
        }
    }
    public string[] GetSubKeys(RegistryKey? registryRoot, string registryPath) => SubKeys(Root(registryRoot), registryPath);
    public bool SubTreeExists(RegistryKey key, string subKey) => _keys.ContainsKey(Path(Root(key), subKey));
}
