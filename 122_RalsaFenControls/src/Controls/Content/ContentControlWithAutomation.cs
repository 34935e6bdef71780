/*
 * A ContentControl that gives UI automation a FrameworkElementAutomationPeer built on the control
 * itself, so it is exposed as a generic framework element.
 */
namespace RalsaFen.Controls.Controls.Content
{
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;

    /// <summary>
    /// A ContentControl with overridden OnCreateAutomationPeer.
    /// </summary>
    public class ContentControlWithAutomation : ContentControl
    {
        /// <inheritdoc/>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
