/*
 * Reads, writes and deletes keys under HKEY_LOCAL_MACHINE only. Reads return empty results when a
 * key is missing, and writes create the key when needed. Write failures are wrapped in
 * WindowsRegistryAccessException, logged and sent to the crash reporter instead of being thrown.
 * Reads and deletes catch nothing, so their access errors reach the caller.
 */
using Microsoft.Win32;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using System;
using System.Collections.Generic;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Registry;

namespace UpdaterWindowsService.Internals.Registry;

public class RegistryManager : IRegistryManager
{
    private readonly ICrashReporter _crashReporter;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    public RegistryManager(ICrashReporter crashReporter)
    {
        _crashReporter = crashReporter;
    }

    /// <summary>
    /// Gets all subKeys from a specific path
    /// </summary>
    public string[] GetSubKeys(string key)
    {
        using RegistryKey? registrySubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
        // A missing key yields an empty array rather than null, so callers can iterate the result
        // directly.
        if (registrySubKey == null)
        {
            return Array.Empty<string>();
        }

        return registrySubKey.GetSubKeyNames();
    }

    public void DeleteSubKey(string keyName, string subKeyName)
    {
        DeleteSubKey(keyName + "\\\\" + subKeyName);
    }

    public void DeleteSubKey(string keyName)
    {
        // The false argument makes a missing key a no-op rather than an exception. Every value and
        // subkey below the key is removed.
        Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(keyName, false);
    }

    /// <summary>
    /// Puts a value into the registry key of the HKEY_LOCAL_MACHINE
    /// </summary>
    public void SetLocalMachineRegistryValue(
        string registryPath, string registryKey, object registryValue)
    {
        SetRegistryValue(Microsoft.Win32.Registry.LocalMachine, registryPath, registryKey, registryValue);
    }

    private void SetRegistryValue(
        RegistryKey registryRoot, string registryPath, string registryKey,
        object registryValue)
    {
        try
        {
            // The key is opened for writing first and created only when it is absent. SetValue
            // infers the registry kind from the value's runtime type, so an int is stored as a
            // DWORD and a string as a string value.
            using (var productKey = registryRoot.OpenSubKey(registryPath, true))
            {
                if (productKey != null)
                {
                    productKey.SetValue(registryKey, registryValue);
                }
                else
                {
                    using var key = registryRoot.CreateSubKey(registryPath, true);
                    key.SetValue(registryKey, registryValue);
                }
            }
        }
        catch (Exception exception)
        {
            // The exception is reported, not rethrown, so a failed write shows only in the log and
            // the crash report.
            string errorDescription = "Failed to set value in the registry";
            ReportRegistryAccessError(
                exception, errorDescription, registryRoot, registryPath, registryKey, registryValue);
        }
    }

    /// <summary>
    /// Gets all KeyValue pairs from a specific subkey in local machine registry.
    /// </summary>
    public IDictionary<string, object> GetValues(string keyName, string subKeyName)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();

        using RegistryKey? registrySubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
            keyName + "\\\\" + subKeyName);

        // A missing key gives an empty dictionary. Otherwise each value name maps to its current
        // data, and assigning by index keeps the last value if a name repeats.
        if (registrySubKey == null)
            return result;

        foreach (string value in registrySubKey.GetValueNames())
        {
            result[value] = registrySubKey.GetValue(value);
        }

        return result;
    }

    private void ReportRegistryAccessError(
        Exception exception, string errorMessage, RegistryKey registryRoot,
        string registryPath, string registryKey, object registryValue)
    {
        // The registry failure becomes the inner exception, so its stack trace is kept in both the
        // log and the crash report.
        WindowsRegistryAccessException registryAccessException = new (errorMessage, exception);
        _log.Error(errorMessage, registryAccessException);
        _crashReporter.ReportException(registryAccessException);
    }
}

/// <summary>
/// Gives registry write failures a distinct exception type. It carries only a message and an inner
/// exception.
/// </summary>
internal class WindowsRegistryAccessException : Exception
{
    public WindowsRegistryAccessException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
