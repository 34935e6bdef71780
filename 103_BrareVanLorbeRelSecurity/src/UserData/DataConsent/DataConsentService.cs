/*
 * Persists the user's data consent choice in the local machine registry and keeps an in-memory
 * copy. The constructor reads the stored value once into Consent. Store writes the consent and its
 * timestamp, updates Consent and then publishes ConsentChanged. Read failures, missing values and
 * unrecognized values all become DataConsent.Undefined.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Security.UserData.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.DataConsent;

using DataConsent = BrareVan.LorbeRel.Security.Contracts.DataConsent.DataConsent;

public class DataConsentService : IDataConsentService
{
    /// <summary>
    /// "O" is the round-trip format, so the timestamp string keeps full precision and kind or
    /// offset information when parsed back.
    /// </summary>
    private const string RoundtripFormatSpecifier = "O";
    private readonly IEventSource _eventSource;
    private readonly IRegistryManager _registryManager;
    private readonly ILogger<DataConsentService> _logger;
    private string CurrentRegistryPath => "SOFTWARE\\DraviRel\\InstalledProducts\\LorbeRel\\DataConsentV2";

    public DataConsentService(
        IEventSource eventSource,
        IRegistryManager registryManager,
        ILogger<DataConsentService> logger)
    {
        _eventSource = eventSource;
        _registryManager = registryManager;
        _logger = logger;
        Consent = GetConsent();
    }

    public DataConsent Consent { get; private set; }

    public async Task Store(PrivacyPreferences consentAgreement)
    {
        try
        {
            var registryPath = CurrentRegistryPath;
            _logger.LogInformation(
                "Saving data consent [{Consent}] under [{Path}]", consentAgreement.Consent, registryPath);

            // Value names come from nameof, so renaming the PrivacyPreferences properties also
            // changes the registry value name that GetConsent reads.
            _registryManager.SetLocalMachineRegistryValue(
                registryPath,
                nameof(PrivacyPreferences.Consent),
                consentAgreement.Consent,
                RegistryValueKind.DWord);

            var timestampString = consentAgreement.Timestamp.ToString(RoundtripFormatSpecifier);
            _registryManager.SetLocalMachineRegistryValue(
                registryPath,
                nameof(PrivacyPreferences.Timestamp),
                timestampString,
                RegistryValueKind.String);

            // Consent and the event change only after both writes succeed. An exception from
            // either write skips them and is only logged, so the previous Consent stays in effect.
            Consent = consentAgreement.Consent;
            await _eventSource.Publish(new ConsentChanged(consentAgreement.Consent), CancellationToken.None)
                .ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to set registry for Data Consent");
        }
    }

    private DataConsent GetConsent()
    {
        int? consentValue;
        try
        {
            var registryPath = CurrentRegistryPath;
            _logger.LogInformation("Retrieving data consent from [{Path}]", registryPath);

            // The as int? cast yields null when the returned object is null or is not an int, and
            // the HasValue check below logs that case as not found.
            consentValue = _registryManager.GetLocalMachineRegistryValue(
                registryPath,
                nameof(PrivacyPreferences.Consent)) as int?;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to access registry for data consent");
            return DataConsent.Undefined;
        }

        if (!consentValue.HasValue)
        {
            _logger.LogError("Data Consent not found");
            return DataConsent.Undefined;
        }

        // A stored integer that matches no DataConsent member is rejected here rather than cast to
        // an undefined enum value.
        if (!Enum.IsDefined(typeof(DataConsent), consentValue))
        {
            _logger.LogError("Data Consent not recognized");
            return DataConsent.Undefined;
        }

        _logger.LogInformation("Retrieved {Consent} data consent", (DataConsent)consentValue);
        return (DataConsent)consentValue;
    }
}
