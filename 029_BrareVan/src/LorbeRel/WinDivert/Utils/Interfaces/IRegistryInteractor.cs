namespace LorbeRel.WinDivert.Utils.Interfaces
{
    public interface IRegistryInteractor
    {
        /// <summary>
        /// keyName is a full registry path including the hive.
        /// </summary>
        string Get(string keyName, string valueName, object defaultValue);
        void Set(string keyName, string valueName, object value);
        /// <summary>
        /// LocalMachine members take paths relative to HKEY_LOCAL_MACHINE.
        /// </summary>
        object LocalMachineGet(string registryPath, string registryKey, object defaultValue);
        void LocalMachineCreateKey(string registryPath, string keyName, object registryValue);
        void LocalMachineDeleteKey(string registryPath, string keyName);
    }
}
