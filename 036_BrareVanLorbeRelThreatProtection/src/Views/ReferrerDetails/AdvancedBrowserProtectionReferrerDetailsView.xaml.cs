using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.ReferrerDetails;

public partial class AdvancedBrowserProtectionReferrerDetailsView : PopupWindow
{
}
