/*
 * Turns the Windows DNS Client service on or off by writing its Start value under the Dnscache
 * service key in HKEY_LOCAL_MACHINE. Enable and Disable both go through one private writer that
 * casts the enum to an int. Registry failures are wrapped and logged rather than passed to the
 * caller.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

/// <summary>
/// The values are the service Start numbers written to the registry: 2 means automatic start and 4
/// means disabled. Unknown is never written by this class.
/// </summary>
public enum DnsCacheServiceStatus
{
    Unknown = 0,
    Enabled = 2,
    Disabled = 4
}

public class DnsCacheServiceManager : IDnsCacheServiceManager
{
    private const string DnsCacheServiceRegistryPath = @"SYSTEM\CurrentControlSet\Services\Dnscache";

    private const string DnsCacheServiceEnabledRegistryKey = "Start";

    private readonly IRegistryManager _windowsRegistryManager;
    private readonly ILogger<DnsCacheServiceManager> _log;

    public DnsCacheServiceManager(IRegistryManager windowsRegistryManager, ILogger<DnsCacheServiceManager> log)
    {
        _windowsRegistryManager = windowsRegistryManager;
        _log = log;
    }

    public void Enable() => SetDnsServiceStatus(DnsCacheServiceStatus.Enabled);
    public void Disable() => SetDnsServiceStatus(DnsCacheServiceStatus.Disabled);

    private void SetDnsServiceStatus(DnsCacheServiceStatus dnsServiceStatus)
    {
        try
        {
            // For example, Enable writes the int 2 to Start.
            _windowsRegistryManager.SetLocalMachineRegistryValue(
                DnsCacheServiceRegistryPath,
                DnsCacheServiceEnabledRegistryKey,
                (int)dnsServiceStatus,
                RegistryValueKind.Unknown
            );
        }
        catch (Exception exception)
        {
            ReportRegistryAccessError(exception, "Failed to set DNS service status in the registry");
        }
    }

    private void ReportRegistryAccessError(Exception exception, string errorMessage)
    {
        var exceptionWrapper = new WindowsRegistryAccessException(errorMessage, exception);
        _log.LogError(exceptionWrapper, errorMessage);
    }
}
