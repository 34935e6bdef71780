/*
 * Records data consent as accepted during the before-startup hook when the AcceptDataConsent
 * launch flag is set and consent is not already Consented. It reads the stored value through the
 * consent reader and writes new privacy preferences through the setter. A failed write is logged
 * and swallowed, so startup continues either way.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Security.UI.DataConsent.Services;
using BrareVan.LorbeRel.Security.UI.DataConsent.State;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using DataConsentType = BrareVan.LorbeRel.Security.Contracts.DataConsent.DataConsent;

namespace BrareVan.LorbeRel.Security.UI.DataConsent;

internal class ConsentInitializer : IBeforeStartup
{
    private readonly IConsentReader _consentReader;
    private readonly IDataConsentSetter _dataConsentSetter;
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
    private readonly ILogger<ConsentInitializer> _logger;

    public ConsentInitializer(
        IConsentReader consentReader,
        IDataConsentSetter dataConsentSetter,
        IStartupArgumentsAccessor startupArgumentsAccessor,
        ILogger<ConsentInitializer> logger)
    {
        _consentReader = consentReader;
        _dataConsentSetter = dataConsentSetter;
        _startupArgumentsAccessor = startupArgumentsAccessor;
        _logger = logger;
    }

    public async Task OnBeforeStartup()
    {
        // Skips when consent is already Consented, which keeps the stored timestamp, or when the
        // launch flag is off. Any other stored value with the flag on goes on to the write.
        if (_consentReader.Consent == DataConsentType.Consented ||
            !_startupArgumentsAccessor.InitialLaunchArguments.AcceptDataConsent)
        {
            return;
        }

        try
        {
            _logger.LogDebug("Accepting data consent respecting launch parameter");
            // Timestamp is local time with its offset, taken from DateTimeOffset.Now.
            await _dataConsentSetter.Set(new PrivacyPreferences
                {
                    Consent = DataConsentType.Consented,
                    Timestamp = DateTimeOffset.Now,
                })
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The exception is not rethrown, so a failed write leaves consent unchanged and
            // OnBeforeStartup still completes normally.
            _logger.LogError(ex, "Could not accept data consent from launch parameter");
        }
    }
}
