using System.Collections.Generic;

namespace UpdaterWindowsService.Interfaces.Registry
{
    /// <summary>HKEY_LOCAL_MACHINE keys and values.</summary>
    public interface IRegistryManager
    {
        string[] GetSubKeys(string key);

        void DeleteSubKey(string keyName, string subKeyName);

        void DeleteSubKey(string keyName);

        void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue);

        IDictionary<string, object> GetValues(string keyName, string subKeyName);
    }
}
