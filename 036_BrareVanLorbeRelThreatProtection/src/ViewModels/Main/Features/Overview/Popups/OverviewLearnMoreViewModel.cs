/*
 * Empty Caliburn.Micro screen with no state or behaviour of its own.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.Overview.Popups;

public class OverviewLearnMoreViewModel : Screen
{
    public OverviewLearnMoreViewModel()
    {
    }
}
