using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;

public partial class ProProtectionStatusCardView : UserControl
{
}
