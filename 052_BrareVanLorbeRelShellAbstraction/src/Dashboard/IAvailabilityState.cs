using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions.Dashboard;

/// <summary>
/// Raises PropertyChanged so bound dashboard items update when IsAvailable changes.
/// </summary>
public interface IAvailabilityState : INotifyPropertyChanged
{
    /// <summary>
    /// Determines if Dashboard item availability, respectively enabled/disabled state.
    /// </summary>
    bool IsAvailable { get; }
}
