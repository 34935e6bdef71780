/*
 * Automation peer for NavigationBar: it narrates the custom type name with the base name as
 * fallback, exposes the Invoke pattern, and on Invoke raises NavigationClick carrying the bar's
 * Target, as a mouse click or a Space or Enter key-up on the bar does.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Bars.Accessibility;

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
        // The base list already holds the peers of the visual tree; null becomes an empty list.
        items ??= new List<AutomationPeer>();
        return items;
    }

    public override object GetPattern(PatternInterface patternInterface)
    {
        if (patternInterface == PatternInterface.Invoke)
        {
            // Returning this peer makes its Invoke method, below, the handler for the pattern.
            return this;
        }

        return base.GetPattern(patternInterface);
    }

    public void Invoke()
    {
        var navigationBar = (NavigationBar)this.Owner;

        // Raising is deferred to Input priority on the owner's dispatcher, so the automation call
        // returns first and handlers then run on the UI thread.
        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Windows.Threading.DispatcherOperationCallback(delegate
        {
            navigationBar?.RaiseEvent(new NavigationEventArgs(NavigationBar.NavigationClickEvent, navigationBar.Target));
            return null;
        }), null);
    }
}
