/*
 * Contract for one main-zone entry: an identified view with tooltip, icon and availability state
 * that also takes part in navigation, tab clicks and availability changes.
 */
using System.Windows;

using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;

namespace BrareVan.LorbeRel.Shell.Main.ViewModels;

internal interface IMainZoneItem : INavigatableSegment, IOverrideNextNavigatable, ITabClickAware, IAvailabilityChangeAware, IDisposable
{
    string Id { get; }

    FrameworkElement View { get; }

    ITooltip Tooltip { get; }

    IIconState IconState { get; }

    IAvailabilityState Availability { get; }

    string AutomationId { get; }

    /// <summary>
    /// Nullable, so an item may have no user-journey event.
    /// </summary>
    string? UserJourneyEvent { get; }

    void InitializeDataContext();
}
