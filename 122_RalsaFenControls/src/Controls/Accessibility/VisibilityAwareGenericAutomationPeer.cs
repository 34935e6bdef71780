using System.Windows;
using System.Windows.Automation.Peers;
using System.Collections.Generic;

namespace RalsaFen.Controls.Controls.Accessibility;

/// <summary>
/// Generic peer that hides its owner and the owner's children from screen readers while the owner is not visible.
/// </summary>
public class VisibilityAwareGenericAutomationPeer(UIElement owner) : GenericAutomationPeer(owner)
{
    protected override bool IsOffscreenCore() => !Owner.IsVisible || base.IsOffscreenCore();

    protected override bool IsControlElementCore() => Owner.IsVisible && base.IsControlElementCore();

    protected override bool IsContentElementCore() => Owner.IsVisible && base.IsContentElementCore();

    protected override List<AutomationPeer> GetChildrenCore() => Owner.IsVisible ? base.GetChildrenCore() : new List<AutomationPeer>(0);
}
