/*
 * Exposes the service settings as typed getters and setters over IServiceSettingsStore. Every
 * getter reads the store's Cached snapshot, and every setter hands the write to the store. Only
 * the allow-incoming-connections setter also raises an event. Periodic task times are converted
 * between the store's list of Id/Time items and a dictionary keyed by task Id.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Settings;

public class SettingsManager : ISettingsManager
{
    private readonly IServiceSettingsStore _settings;

    public SettingsManager(IServiceSettingsStore settings)
    {
        _settings = settings;
    }
    /// <summary>
    /// Raised only by SetAllowIncomingConnection, after the store call returns, with empty
    /// arguments. Handlers run synchronously on the caller's thread.
    /// </summary>
    public event EventHandler? AllowIncomingConnectionChanged;
    /// <summary>
    /// Stored here only; no member of this class reads it.
    /// </summary>
    public int UserId { get; set; }
    public KillSwitchSettings GetKillSwitchSettings() => _settings.Cached.KillSwitch;

    public InternetKillSwitchSettings GetInternetKillSwitchSettings()  => _settings.Cached.InternetKillSwitch;

    /// <summary>
    /// The only setter that returns the store's Task, so callers can await this write.
    /// </summary>
    public Task SetInternetKillSwitchSettings(InternetKillSwitchSettings settings) => _settings.SetInternetKillSwitch(settings);

    public void SetLocalNetworkBlockSettings(bool enable) => _settings.SetIsLocalNetworkBlockEnabled(enable);
    public bool GetLocalNetworkBlockSettings() => _settings.Cached.IsLocalNetworkBlockEnabled;
    public SplitTunnelingSettings GetSplitTunnelingSettings() => _settings.Cached.SplitTunneling;
    
    public void SetSplitTunnelingSettings(SplitTunnelingSettings settings) => _settings.SetSplitTunneling(settings);

    public void SetUpdateChannel(string updateChannel) => _settings.SetUpdateChannel(updateChannel);
    public string GetUpdateChannel() => _settings.Cached.UpdateChannel;
    public void SetAllowIncomingConnection(bool value)
    {
        _settings.SetAllowIncomingConnections(value);
        AllowIncomingConnectionChanged?.Invoke(this, EventArgs.Empty);
    }
    public bool GetAllowIncomingConnection() => _settings.Cached.AllowIncomingConnections;

    public void SetMeshnetWindowsMultiUserTurnOffEnabled(bool value) => _settings.SetIsMeshnetWindowsMultiUserTurnOffEnabled(value);
    public bool IsMeshnetWindowsMultiUserTurnOffEnabled() => _settings.Cached.IsMeshnetWindowsMultiUserTurnOffEnabled;
    public void SetPostQuantumCryptographyEnabled(bool value) => _settings.SetIsPostQuantumCryptographyEnabled(value);
    public bool IsPostQuantumCryptographyEnabled() => _settings.Cached.IsPostQuantumCryptographyEnabled;
    /// <summary>
    /// ToDictionary throws if the cached list holds two items with the same Id.
    /// </summary>
    public IDictionary<Guid, DateTime> GetPeriodicTasksTimes() => _settings.Cached.PeriodicTasksTimes.ToDictionary(x => x.Id, x => x.Time);
    public void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times) => _settings.SetPeriodicTasksTimes([.. times.Select(x => new PeriodicTaskTime { Id = x.Key, Time = x.Value })]);
}
