using Microsoft.Win32;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
    public class RegistryInteractor : IRegistryInteractor
    {
        /// <summary>
        /// keyName must include the hive name. Returns null for a missing key or a non-string
        /// value.
        /// </summary>
        public string Get(string keyName, string valueName, object defaultValue)
        {
			return Registry.GetValue(keyName, valueName, defaultValue) as string;
        }

        public void Set(string keyName, string valueName, object value)
        {
	        Registry.SetValue(keyName, valueName, value);
        }

        /// <summary>
        /// Serializes only calls made on this object.
        /// </summary>
        private readonly object _lock = new object();

        public object LocalMachineGet(string registryPath, string registryKey, object defaultValue)
        {
            lock (_lock)
            {
                using (var key = Registry.LocalMachine.OpenSubKey(registryPath))
                {
                    // defaultValue covers both a missing subkey and a missing value.
                    return key?.GetValue(registryKey) ?? defaultValue;
                }
            }
        }

        public void LocalMachineCreateKey(string registryPath, string keyName, object registryValue)
        {
            lock (_lock)
            {
                // Creates the subkey path if absent and opens it writable.
                using (var key = Registry.LocalMachine.CreateSubKey(registryPath, true))
                {
                    key?.SetValue(keyName, registryValue);
                }
            }
        }

        public void LocalMachineDeleteKey(string registryPath, string keyName)
        {
            lock (_lock)
            {
                using (var key = Registry.LocalMachine.OpenSubKey(registryPath, true))
                {
                    // Removes the value named keyName; no error if it or the subkey is absent.
                    key?.DeleteValue(keyName, false);
                }
            }
        }
    }
}
