/*
 * Keeps the current data-consent level in memory. The level is read once from a local-machine
 * registry value at construction, and each ConsentChanged event received through the event target
 * then replaces it. A read exception, a missing value, a value that is not an int, or an int with
 * no matching enum member all become Undefined, so construction does not throw for these cases.
 * Dispose removes the subscription made in the constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.State;

internal class ConsentReader : IConsentReader, IDisposable
{
    private readonly IRegistryManager _registryManager;
    private readonly ILogger<ConsentReader> _logger;
    private readonly IEventTarget _events;

    private string CurrentRegistryPath => @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel\DataConsentV2";

    public ConsentReader(ILogger<ConsentReader> logger, IRegistryManager registryManager, IEventTarget events)
    {
        _registryManager = registryManager;
        _logger = logger;
        _events = events;
        _events.Subscribe<ConsentChanged>(HandleConsentChange);

        Consent = GetConsent();
    }

    public Contracts.DataConsent.DataConsent Consent { get; private set; }

    private Contracts.DataConsent.DataConsent GetConsent()
    {
        int? value;

        try
        {
            // `as int?` turns any stored value that is not a boxed int, such as a string, into
            // null, and that value then takes the "not found" branch below.
            value = _registryManager.GetLocalMachineRegistryValue(CurrentRegistryPath, nameof(Consent)) as int?;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to access registry for data consent");
            return Contracts.DataConsent.DataConsent.Undefined;
        }

        if (value == null)
        {
            _logger.LogWarning("Data Consent not found");
            return Contracts.DataConsent.DataConsent.Undefined;
        }

        // A stored integer with no matching member is logged and mapped to Undefined rather than
        // cast to an unnamed enum value.
        if (Enum.IsDefined(typeof(Contracts.DataConsent.DataConsent), value))
        {
            return (Contracts.DataConsent.DataConsent)value;
        }

        _logger.LogWarning("Data Consent not recognized");
        return Contracts.DataConsent.DataConsent.Undefined;
    }

    private Task HandleConsentChange(ConsentChanged consent, CancellationToken ct)
    {
        // Events replace the cached value directly, without reading the registry again.
        Consent = consent.Consent;
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _events.Unsubscribe<ConsentChanged>(HandleConsentChange);
    }
}
