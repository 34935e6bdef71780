/*
 * Gives typed async access to the Monitor state flags: each getter and setter reads or writes one
 * key on the prefixed settings instance, while Cached returns the options-bound snapshot.
 */
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Models;

internal class MonitorStateSettingsStore(ISettings settings, IOptionsMonitor<MonitorStateSettings> options) : IMonitorStateSettingsStore
{
    private readonly ISettings _settings = settings;
    /// <summary>
    /// Cached and the Get methods come from different sources, the bound options versus the
    /// settings store.
    /// </summary>
    private readonly IOptionsMonitor<MonitorStateSettings> _cached = options;

    public MonitorStateSettings Cached => _cached.CurrentValue;

    /// <summary>
    /// Keys come from nameof, so renaming a MonitorStateSettings property changes the stored key
    /// and leaves values saved under the old name unread.
    /// </summary>
    public Task<bool> GetIsTransactionMonitoringOn() => _settings.Get<bool>(nameof(MonitorStateSettings.IsTransactionMonitoringOn));

    public Task SetIsTransactionMonitoringOn(bool value) => _settings.Write(nameof(MonitorStateSettings.IsTransactionMonitoringOn), value);

    public Task<bool> GetIsDigitalFootprintWalkthroughShown() => _settings.Get<bool>(nameof(MonitorStateSettings.IsDigitalFootprintWalkthroughShown));

    public Task SetIsDigitalFootprintWalkthroughShown(bool value) => _settings.Write(nameof(MonitorStateSettings.IsDigitalFootprintWalkthroughShown), value);

    public Task<bool> GetIsDwmMonitoringOn() => _settings.Get<bool>(nameof(MonitorStateSettings.IsDwmMonitoringOn));

    public Task SetIsDwmMonitoringOn(bool value) => _settings.Write(nameof(MonitorStateSettings.IsDwmMonitoringOn), value);
}
