/*
 * Automation peer for ExpanderBar that reports the custom localized type name, returns an empty
 * child list in place of null, and exposes the Invoke pattern so an automation client can act as a
 * click on the bar's header.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows;
using RalsaFen.Controls.Controls.Accessibility;
using System.Windows.Automation.Provider;

namespace RalsaFen.Controls.Controls.Bars.Accessibility;

internal class ExpanderBarAutomationPeer : FrameworkElementAutomationPeer, IInvokeProvider
{
    public ExpanderBarAutomationPeer(ExpanderBar owner) : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        var items = base.GetChildrenCore();
        items ??= new List<AutomationPeer>();
        return items;
    }

    /// <summary>
    /// Only Invoke is answered by this peer itself; every other pattern goes to the base.
    /// </summary>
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
        var expanderBar = (ExpanderBar) this.Owner;

        // The click is queued at Input priority, so Invoke returns to the automation client before
        // the header's ClickEvent is raised; with no header border, nothing is raised.
        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Windows.Threading.DispatcherOperationCallback(delegate
        {
            expanderBar?.HeaderBorderControl?.RaiseEvent(new RoutedEventArgs(
                Primitives.ClickAreaBorder.ClickEvent,
                expanderBar.HeaderBorderControl
            ));
            return null;
        }), null);
    }
}
