using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Dialog;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;

public partial class NotSubscribedThreatProtectionView : UserControl
{
}
