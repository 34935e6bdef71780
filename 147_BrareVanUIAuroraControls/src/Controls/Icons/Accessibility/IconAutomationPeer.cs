using System.Collections.Generic;
using System.Windows.Automation.Peers;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons.Accessibility;

internal class IconAutomationPeer : UIElementAutomationPeer
{
    public IconAutomationPeer(Icon icon) : base(icon)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        // A custom type name set through extended automation properties wins; otherwise the base
        // localized type is announced.
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
    }

    /// <summary>
    /// Icons expose no automation children, so screen readers treat them as leaf elements.
    /// </summary>
    protected override List<AutomationPeer> GetChildrenCore()
    {
        // NOTE: setting the children peer to null, leads to erros raised by Narrator, so instead we return an empty list
        return new List<AutomationPeer>();
    }
}
