using System.ComponentModel;

namespace BrareVan.LorbeRel.Protect.Zone;

/// <summary>
/// Represents the availability state for zone items.
/// </summary>
public interface IAvailabilityState : INotifyPropertyChanged
{
    /// <summary>
    /// Because the interface extends INotifyPropertyChanged, listeners can watch for changes to
    /// this value instead of reading it only once.
    /// </summary>
    bool IsAvailable { get; }
}
