using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Bars.Accessibility;

/// <summary>
/// Exposes the Invoke pattern so screen readers and UI automation clients can trigger navigation.
/// </summary>
internal class NavigationBarAutomationPeer : FrameworkElementAutomationPeer, IInvokeProvider
{
    public NavigationBarAutomationPeer(NavigationBar owner) : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        var items = base.GetChildrenCore();
        // Adds peers from the visual tree to the logical children; when base returns null the
        // visual-tree peers are not added either, and an empty list is returned.
        items?.AddRange(GenericAutomationPeer.GetChildPeers(this.Owner));
        items ??= new List<AutomationPeer>();
        return items;
    }

    public override object GetPattern(PatternInterface patternInterface)
    {
        if (patternInterface == PatternInterface.Invoke)
        {
            return this;
        }

        return base.GetPattern(patternInterface);
    }

    public void Invoke()
    {
        var navigationBar = (NavigationBar)this.Owner;

        // Raising is deferred to Input priority so the automation call returns before navigation
        // handlers run.
        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Windows.Threading.DispatcherOperationCallback(delegate
        {
            navigationBar?.RaiseEvent(new NavigationEventArgs(NavigationBar.NavigationClickEvent, navigationBar.Target));
            return null;
        }), null);
    }
}
