/*
 * Screen that only exposes the status banner view model passed in at construction.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

internal class DisabledViewModel : Screen
{
    public DisabledViewModel(MonitorStatusBannerViewModel statusBanner) => StatusBanner = statusBanner;

    public MonitorStatusBannerViewModel StatusBanner { get; }
}
