/*
 * Exposes a covariant view state object that raises property change notifications.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IZoneState<out T>
    where T : INotifyPropertyChanged
{
    T ViewState { get; }

}
