/*
 * Registry abstraction: Get and Set take full key names, while the LocalMachine members take a
 * path under that hive to read, write or delete one value.
 */
namespace BrareVan.CaldeTo.Utils.Interfaces;

public interface IRegistryInteractor
{
    string? Get(string keyName, string valueName, object defaultValue);
    void Set(string keyName, string valueName, object value);
    object? LocalMachineGet(string registryPath, string registryKey, object defaultValue);
    void LocalMachineCreateKey(string registryPath, string keyName, object registryValue);
    void LocalMachineDeleteKey(string registryPath, string keyName);
}
