/*
 * An empty Caliburn.Micro Screen with no fields, properties or logic.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Leap.Pro
{
    public class QuarantineFilesViewModel : Screen
    {
        public QuarantineFilesViewModel()
        {
        }
    }
}
