using System.Windows.Automation.Peers;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <summary>
/// A wrapper control for the standard <see cref="System.Windows.Controls.TextBlock"/> to support accessibility scenarios.
/// </summary>
public class TextBlock : System.Windows.Controls.TextBlock
{
    /// <summary>
    /// Swaps in a custom peer so hidden text blocks are not reported as control elements.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() => new TextBlockPeer(this);

    private class TextBlockPeer(TextBlock owner) : System.Windows.Automation.Peers.TextBlockAutomationPeer(owner)
    {
        /// <summary>
        /// Visible blocks always count as control elements; otherwise the base peer decides.
        /// </summary>
        protected override bool IsControlElementCore() =>
            Owner.Visibility == System.Windows.Visibility.Visible || base.IsControlElementCore();
    }
}
