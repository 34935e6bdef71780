/*
 * Read-only availability flag on an object that also raises PropertyChanged.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Products.Dashboard;

public interface IAvailabilityState : INotifyPropertyChanged
{
    bool IsAvailable { get; }
}
