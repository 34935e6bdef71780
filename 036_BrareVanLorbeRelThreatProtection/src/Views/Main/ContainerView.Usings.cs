using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main;

public partial class ContainerView : UserControl
{
}
