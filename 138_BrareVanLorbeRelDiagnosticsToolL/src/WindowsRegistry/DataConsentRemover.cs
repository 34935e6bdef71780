/*
 * Deletes the two data consent registry trees, the original and the V2 path, under
 * HKEY_LOCAL_MACHINE through the injected registry manager. Any exception is wrapped in
 * WindowsRegistryAccessException and logged as an error instead of being thrown, so callers carry
 * on whether or not the deletion worked.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public class DataConsentRemover : IDataConsentRemover
{
    private const string DataConsentRegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel\DataConsent";

    private const string DataConsentV2RegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel\DataConsentV2";

    private readonly global::BrareVan.Liberation.OS.WindowsRegistry.IRegistryManager _registryManager;
    private readonly ILogger<DataConsentRemover> _logger;

    public DataConsentRemover(
        global::BrareVan.Liberation.OS.WindowsRegistry.IRegistryManager registryManager,
        ILogger<DataConsentRemover> logger)
    {
        _registryManager = registryManager;
        _logger = logger;
    }

    public void Remove()
    {
        try
        {
            // Both deletions share one try block, so if the first one throws, the V2 tree is not
            // attempted.
            _registryManager.DeleteRegistrySubkeyTree(Registry.LocalMachine, DataConsentRegistryPath);
            _registryManager.DeleteRegistrySubkeyTree(Registry.LocalMachine, DataConsentV2RegistryPath);
        }
        catch (Exception exception)
        {
            ReportRegistryAccessError(exception, "Failed to remove data consent status in the registry");
        }
    }

    private void ReportRegistryAccessError(Exception exception, string errorMessage)
    {
        // The wrapper is only logged here, never thrown.
        var exceptionWrapper = new WindowsRegistryAccessException(errorMessage, exception);
        _logger.LogError(exceptionWrapper, errorMessage);
    }
}
