using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

/// <summary>
/// Settings dashboard item availability (enabled) state.
/// </summary>
public interface IAvailabilityState : INotifyPropertyChanged
{
    /// <summary>
    /// Availability of the settings dashboard item.
    /// </summary>
    bool IsAvailable { get; }
}
