/*
 * Fallback availability state that always reports available; as the value never changes,
 * PropertyChanged is never raised. One shared Instance is used.
 */
using System.ComponentModel;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;

namespace BrareVan.LorbeRel.Shell.Dashboard.ViewModels.DefaultStates;

internal class DefaultAvailability : IAvailabilityState, INotifyPropertyChanged
{
    internal static readonly DefaultAvailability Instance = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool IsAvailable => true;
}
