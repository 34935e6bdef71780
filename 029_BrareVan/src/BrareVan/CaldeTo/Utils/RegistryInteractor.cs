/*
 * Wraps the Win32 registry. Get and Set pass full key names to the static Registry helpers. The
 * LocalMachine methods open a subkey under that hive, act on one value, then dispose the key. One
 * lock per instance makes those three take turns.
 */
namespace BrareVan.CaldeTo.Utils;

using Interfaces;
using Microsoft.Win32;

public class RegistryInteractor : IRegistryInteractor
{
    private readonly object _lock = new();

    /// <summary>
    /// Values that are not strings come back as null because of the as-cast.
    /// </summary>
    public string? Get(string keyName, string valueName, object defaultValue) =>
        Registry.GetValue(keyName, valueName, defaultValue) as string;

    public void Set(string keyName, string valueName, object value) => Registry.SetValue(keyName, valueName, value);

    public object? LocalMachineGet(string registryPath, string registryKey, object defaultValue)
    {
        lock (_lock)
        {
            using var key = Registry.LocalMachine.OpenSubKey(registryPath);
            // A missing subkey or a missing value both yield defaultValue.
            return key?.GetValue(registryKey) ?? defaultValue;
        }
    }

    public void LocalMachineCreateKey(string registryPath, string keyName, object registryValue)
    {
        lock (_lock)
        {
            using var key = Registry.LocalMachine.CreateSubKey(registryPath, true);
            key?.SetValue(keyName, registryValue);
        }
    }

    public void LocalMachineDeleteKey(string registryPath, string keyName)
    {
        lock (_lock)
        {
#pragma warning disable CA1416
            using var key = Registry.LocalMachine.OpenSubKey(registryPath, true);
            // Passing false makes a missing value a silent no-op rather than an exception.
            key?.DeleteValue(keyName, false);
#pragma warning restore CA1416
        }
    }
}
