/*
 * Fallback availability state that always reports available and never raises PropertyChanged.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Monitor.Zone.ViewModels.DefaultStates;

internal class DefaultAvailability : IAvailabilityState
{
    public static readonly DefaultAvailability Instance = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool IsAvailable => true;
}
