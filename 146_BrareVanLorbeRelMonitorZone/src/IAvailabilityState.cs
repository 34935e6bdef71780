/*
 * Exposes an availability flag on an object that supports property-change notification.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Monitor.Zone;

public interface IAvailabilityState : INotifyPropertyChanged
{
    bool IsAvailable { get; }
}
