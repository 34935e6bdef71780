using System.ComponentModel;
using BrareVan.LorbeRel.Protect.Zone;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.DefaultStates;

/// <summary>
/// Fallback availability for protect zone items whose data context has no availability state; the
/// item is always available, so PropertyChanged is never raised.
/// </summary>
internal sealed class DefaultAvailability : IAvailabilityState
{
    public static readonly DefaultAvailability Instance = new();

    public bool IsAvailable => true;

    public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
}
