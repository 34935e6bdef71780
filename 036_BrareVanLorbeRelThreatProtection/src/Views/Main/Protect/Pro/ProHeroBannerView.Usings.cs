using System.Windows.Controls;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;

public partial class ProHeroBannerView : UserControl
{
}
