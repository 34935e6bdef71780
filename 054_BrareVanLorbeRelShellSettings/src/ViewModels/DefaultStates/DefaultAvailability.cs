/*
 * Fallback availability state that always reports available. A single shared Instance stands in
 * when an item's data context supplies no IAvailabilityState of its own.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels.DefaultStates;

internal class DefaultAvailability : INotifyPropertyChanged, IAvailabilityState
{
    public static readonly DefaultAvailability Instance = new();

    public bool IsAvailable => true;

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void NotifyOfPropertyChange([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
