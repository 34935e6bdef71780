/*
 * Holds the current protection settings in memory. They are filled either by Update, which also
 * publishes a settings-updated notification, or by FetchFromTheApp, which asks through the
 * injected query and publishes nothing.
 */
using MediatR;
using BrareVan.Communication.Pipes.PubSub;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Core.Interfaces.Settings;

namespace ThreatProtectionService.Infrastructure.Settings;

public class ThreatProtectionSettingsStore : IThreatProtectionSettingsStore
{
    private readonly IMediator _mediator;
    private readonly IQuery _query;

    private ThreatProtectionSettings? _settings;
    private bool _settingsWereSet;

    public ThreatProtectionSettingsStore(IMediator mediator, IQuery query)
    {
        _mediator = mediator;
        _query = query;
    }

    public async Task Update(ThreatProtectionSettings settings)
    {
        // Fields are set before publishing, so any handler that calls Get already sees the new
        // settings.
        _settings = settings;
        _settingsWereSet = true;

        await _mediator.Publish(new ThreatProtectionSettingsUpdated(_settings));
    }

    public ThreatProtectionSettings Get()
    {
        // Get throws until Update or a successful fetch has run.
        if (_settings == null)
        {
            throw new InvalidOperationException("Settings were not set.");
        }

        return _settings;
    }

    public bool SettingsWereSet() => _settingsWereSet;

    public async Task<bool> FetchFromTheApp(CancellationToken ct)
    {
        try
        {
            _settings = await _query.Query<SettingsRequest, ThreatProtectionSettings>(new SettingsRequest(), error => error.LastException, ct: ct);
            _settingsWereSet = true;

            return true;
        }
        catch
        {
            // Any failure, cancellation included, returns false and leaves the earlier settings
            // and the flag unchanged.
            return false;
        }
    }
}
