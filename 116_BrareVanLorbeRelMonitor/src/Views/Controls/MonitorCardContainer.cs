/*
 * Card container that presents itself to UI Automation through ListItemWrapperAutomationPeer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;

namespace BrareVan.LorbeRel.Monitor.Views.Controls;

public class MonitorCardContainer : CardContainer
{
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ListItemWrapperAutomationPeer(this);
    }
}
