/*
 * A sealed, empty Caliburn.Micro Screen that adds no state or behavior.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Leap.Lite
{
    public sealed class LiteHeroViewModel : Screen
    {
        public LiteHeroViewModel()
        {
        }
    }
}
