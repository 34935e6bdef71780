/*
 * An empty Caliburn.Micro Screen; all its behavior comes from Screen.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Leap.Pro
{
    public class HeroViewModel : Screen
    {
        public HeroViewModel()
        {
        }
    }
}
