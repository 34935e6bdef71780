/*
 * Persists single setting changes. The constructor subscribes to SettingsChanged events, and each
 * event, or a direct Update call, writes one user/key/value through IKeyValueAccessor. An
 * AsyncLock serializes the writes, so at most one runs at a time.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Concurrency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.Settings;

namespace LorbeRel.Service.Settings;

public class SettingsSave : ISettingsSave
{
    private readonly IKeyValueAccessor _keyValueAccessor;
    private readonly ILogger<SettingsSave> _log;
    private readonly AsyncLock _lock = new();

    public SettingsSave(IEventTarget events, IKeyValueAccessor keyValueAccessor, ILogger<SettingsSave> log)
    {
        _keyValueAccessor = keyValueAccessor;
        _log = log;
        events.Subscribe<SettingsChanged>(OnSettingsChanged);
    }

    private async Task OnSettingsChanged(SettingsChanged settingsChange, CancellationToken ct)
    {
        await Update(settingsChange.UserName, settingsChange.Key, settingsChange.Value);
    }

    public async Task Update(string userName, string key, string value)
    {
        // CancellationToken.None means the event's token cannot cancel the wait for the lock.
        using var _ = await _lock.LockAsync(CancellationToken.None);
        _log.LogDebug("Writing settings for {userName}/{key}", userName, key);
        // A false result is only logged, with its key and value, and is never thrown, so callers
        // cannot see the failure.
        if (!await _keyValueAccessor.UpdateKeyValue(userName, key, value))
        {
            _log.LogError("Cannot add/update to DB: {key}->{value}", key, value);
        }
    }
}
