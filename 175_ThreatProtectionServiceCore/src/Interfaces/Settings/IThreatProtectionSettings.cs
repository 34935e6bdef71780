using ThreatProtection.Contracts;
using ThreatProtection.Contracts.Ipc.Models;
using System.Threading.Tasks;
using System.Threading;

namespace ThreatProtectionService.Core.Interfaces.Settings;

/// <summary>
/// Read-only view; the store interface below adds updating and fetching.
/// </summary>
public interface IThreatProtectionSettings
{
    /// <summary>
    ///  Gets the settings from backend store.
    ///  Throws when backend store does not have given record yet.
    /// </summary>
    public ThreatProtectionSettings Get();
}

public interface IThreatProtectionSettingsStore : IThreatProtectionSettings
{
    /// <summary>
    ///  Updates the local settings.
    /// </summary>
    /// <param name="settings">The new settings to update.</param>
    Task Update(ThreatProtectionSettings settings);

    /// <summary>
    ///  Pulls settings from the app. Blocks until settings are not retreived.
    /// </summary>
    /// <param name="ct">Cancellation token.</param>
    Task<bool> FetchFromTheApp(CancellationToken ct);

    /// <summary>
    /// Lets callers check before calling Get, which throws when nothing is stored yet.
    /// </summary>
    bool SettingsWereSet();
}
