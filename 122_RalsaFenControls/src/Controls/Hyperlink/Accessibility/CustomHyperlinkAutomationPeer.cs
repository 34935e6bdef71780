/*
 * Exposes the hyperlink to UI automation as a TextBlock peer with an empty localized control type;
 * the word "Link" is carried in the name instead.
 */
namespace RalsaFen.Controls.Controls.Hyperlink.Accessibility
{
    using System.Windows.Automation.Peers;

    public class CustomHyperlinkAutomationPeer : TextBlockAutomationPeer
    {
        public CustomHyperlinkAutomationPeer(Controls.Hyperlink.Hyperlink owner) : base(owner)
        {
        }

        protected override string GetLocalizedControlTypeCore()
        {
            return string.Empty;
        }

        protected override string GetNameCore()
        {
            // For example, name "Help" and help text "Opens guide" produce "Link, Help, Opens
            // guide".
            return $"Link, {base.GetNameCore()}, {base.GetHelpTextCore()}";
        }
    }
}
