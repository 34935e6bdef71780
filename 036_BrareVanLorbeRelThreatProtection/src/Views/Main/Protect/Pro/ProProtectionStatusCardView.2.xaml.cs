using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls.Notifications;
using PopUpInfo = BrareVan.UI.Aurora.Controls.Controls.Inputs.PopUpInfo;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;

public partial class ProProtectionStatusCardView : UserControl
{
}
