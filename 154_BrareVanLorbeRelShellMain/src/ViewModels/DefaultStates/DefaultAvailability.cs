/*
 * Fallback availability state that always reports the item as available.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Main;

namespace BrareVan.LorbeRel.Shell.Main.ViewModels.DefaultStates;

internal class DefaultAvailability : BasePropertyChanged, IAvailabilityState
{
    public bool IsAvailable => true;
}
