/*
 * Reads the stored data-consent choice as an integer value under HKEY_LOCAL_MACHINE and converts
 * it to a DataConsent member. There are three fallback paths: the registry read throws, the value
 * is missing, or the value is not a defined enum member. Each one is logged and returns
 * DataConsent.None, so callers get None rather than an exception from the read or an undefined
 * enum value.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Helpers;

using DataConsent = BrareVan.LorbeRel.Security.Contracts.DataConsent.DataConsent;

public interface IConsentReader
{
    public DataConsent GetDataConsent();
}

internal class ConsentReader : IConsentReader
{
    private const string ProductRegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel\DataConsent";
    private const string ConsentKey = "Consent";
    private readonly IRegistryManager _registryManager;
    private readonly ILogger<ConsentReader> _logger;

    public ConsentReader(ILogger<ConsentReader> logger, IRegistryManager registryManager)
    {
        _logger = logger;
        _registryManager = registryManager;
    }

    public DataConsent GetDataConsent()
    {
        int? value;
        try
        {
            // The `as int?` conversion also turns any value that is not a boxed int, such as a
            // string, into null, so a wrongly typed entry is reported below as not found rather
            // than failing.
            value = _registryManager.GetLocalMachineRegistryValue(ProductRegistryPath, ConsentKey, null) as int?;
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to access registry for data consent");
            return DataConsent.None;
        }

        if (value is null)
        {
            _logger.LogWarningForReport("Data Consent not found");
            return DataConsent.None;
        }
        else
        {
            // Guards the cast. For example, a stored 7 with no matching DataConsent member would
            // otherwise cast to an undefined value, so it is logged and mapped to None.
            if (Enum.IsDefined(typeof(DataConsent), value))
            {
                return (DataConsent)value;
            }
            else
            {
                _logger.LogWarningForReport("Data Consent not recognized");
                return DataConsent.None;
            }
        }
    }
}
