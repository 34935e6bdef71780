/*
 * Button whose automation peer reports the localized control type set through the extended
 * automation properties on the owner, falling back to the standard button type name.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using ExtendedAutomationProperties = BrareVan.UI.Aurora.Controls.Extensions.ExtendedAutomationProperties;

namespace BrareVan.LorbeRel.Monitor.Views.Controls;

public class MonitorCardButton : Button
{
    protected override AutomationPeer OnCreateAutomationPeer() => new MonitorCardButtonAutomationPeer(this);

    private sealed class MonitorCardButtonAutomationPeer : ButtonAutomationPeer
    {
        public MonitorCardButtonAutomationPeer(Button owner)
            : base(owner)
        {
        }

        protected override string GetLocalizedControlTypeCore()
            => ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore() ?? string.Empty);
    }
}
