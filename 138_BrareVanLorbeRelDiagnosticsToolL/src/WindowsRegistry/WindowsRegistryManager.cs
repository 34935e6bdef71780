/*
 * Writes a value into an existing HKEY_LOCAL_MACHINE subkey and logs any failure rather than
 * throwing it.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public class WindowsRegistryManager : IRegistryManager
{
    private readonly ILogger<WindowsRegistryManager> _log;

    public WindowsRegistryManager(ILogger<WindowsRegistryManager> log)
    {
        _log = log;
    }

    public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue)
    {
        SetRegistryValue(Registry.LocalMachine, registryPath, registryKey, registryValue);
    }

    private void SetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey,
        object registryValue)
    {
        try
        {
            // Opened as writable. A missing subkey returns null, so nothing is written and nothing
            // is logged.
            using var key = registryRoot.OpenSubKey(registryPath, true);
            key?.SetValue(registryKey, registryValue);
        }
        catch (Exception exception)
        {
            // Errors such as denied access are wrapped in WindowsRegistryAccessException for the
            // log only. The call still returns normally to its caller.
            ReportRegistryAccessError(exception, "Failed to set value in the registry");
        }
    }

    private void ReportRegistryAccessError(Exception exception, string errorMessage)
    {
        var exceptionToLog = new WindowsRegistryAccessException(errorMessage, exception);

        _log.LogError(exceptionToLog, errorMessage);
    }
}
