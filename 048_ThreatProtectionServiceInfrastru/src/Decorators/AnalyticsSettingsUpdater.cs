/*
 * Wraps a settings store so that each settings update also initializes the analytics logger from
 * the new settings. Update first stores the settings through the inner store. It then passes the
 * analytics database path, the production flag and the send-events flag to the logging init and
 * logs the outcome. Reads and fetches go straight to the inner store, so fetched settings do not
 * trigger analytics init.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Interfaces.Settings;

namespace ThreatProtectionService.Infrastructure.Decorators;

public class AnalyticsSettingsUpdater : IThreatProtectionSettingsStore
{
    private readonly IThreatProtectionSettingsStore _threatProtectionSettingsStore;
    private readonly IBridaLiaLoggingInit _loggingInit;
    private readonly ILogger<AnalyticsSettingsUpdater> _log;

    public AnalyticsSettingsUpdater(IThreatProtectionSettingsStore threatProtectionSettingsStore, IBridaLiaLoggingInit loggingInit, ILogger<AnalyticsSettingsUpdater> log)
    {
        _threatProtectionSettingsStore = threatProtectionSettingsStore;
        _loggingInit = loggingInit;
        _log = log;
    }

    public async Task Update(ThreatProtectionSettings settings)
    {
        // This runs before init, so the settings are stored even if the database path is null and
        // the next call throws.
        await _threatProtectionSettingsStore.Update(settings);

        var analyticsResult = await _loggingInit.Init(
            settings.AnalyticsDatabasePath ?? throw new InvalidOperationException("Expecting AnalyticsDatabasePath not to be null"),
            settings.IsProd,
            settings.FendaToSendEventsEnabled);

        // Ok is logged as information and AlreadyInitialized is ignored; any other result is
        // logged as an error without throwing.
        if (analyticsResult is BridaLiaAnalyticsResult.Ok)
        {
            _log.LogInformationForReport(
                "ContextClient Fendato Threat protection: Init returned [{Result}]. Context was initiated successfully",
                analyticsResult);
        }
        else if (analyticsResult is not BridaLiaAnalyticsResult.AlreadyInitialized)
        {
            _log.LogErrorForReport(
                "Unable to init analytics writer: {Result}",
                analyticsResult);
        }
    }

    public ThreatProtectionSettings Get()
    {
        return _threatProtectionSettingsStore.Get();
    }

    public bool SettingsWereSet() => _threatProtectionSettingsStore.SettingsWereSet();

    public async Task<bool> FetchFromTheApp(CancellationToken ct)
    {
        return await _threatProtectionSettingsStore.FetchFromTheApp(ct).ConfigureAwait(false);
    }
}
