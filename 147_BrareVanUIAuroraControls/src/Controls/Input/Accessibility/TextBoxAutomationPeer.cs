/*
 * Replaces the standard WPF TextBox automation peer only to change the localized control type name
 * reported to automation clients.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Input.Accessibility;

public class TextBoxAutomationPeer : System.Windows.Automation.Peers.TextBoxAutomationPeer
{
    public TextBoxAutomationPeer(TextBox owner)
        : base(owner)
    {
    }

    /// <summary>
    /// The owner and the standard localized name go to ExtendedAutomationProperties, and the
    /// standard name serves as the fallback.
    /// </summary>
    protected override string GetLocalizedControlTypeCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
    }
}
