/*
 * Provides a TextBlock whose UI Automation peer exposes the text as a control element whenever it
 * is visible.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

public class AutomationAwareTextBlock : TextBlock
{
    protected override AutomationPeer OnCreateAutomationPeer()
        => new AutomationAwareTextBlockAutomationPeer(this);

    private class AutomationAwareTextBlockAutomationPeer(TextBlock owner) : TextBlockAutomationPeer(owner)
    {
        /// <summary>
        /// Visible text always counts as a control element; hidden or collapsed text follows the
        /// base peer's rule.
        /// </summary>
        protected override bool IsControlElementCore()
            => Owner.Visibility == System.Windows.Visibility.Visible || base.IsControlElementCore();
    }
}
