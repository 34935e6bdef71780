/*
 * Exposes an accordion list item to UI Automation with the expand/collapse pattern. Clients read
 * the state from the owner's IsExpanded value and change it through Expand and Collapse, which
 * work only while the peer reports itself enabled. A weak subscription to the owner's
 * IsExpandedChanged event turns each real change into an ExpandCollapseState property-changed
 * notification. Because of that, toggles made by mouse, keyboard or code are announced too, not
 * only those made through the pattern.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Collections.Generic;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;

public class AccordionListItemAutomationPeer : ListItemWrapperAutomationPeer, IExpandCollapseProvider
{
    private readonly AccordionListItem _owner;

    public AccordionListItemAutomationPeer(AccordionListItem owner)
        : base(owner)
    {
        _owner = owner;
        // Weak subscription, so the owner's event does not hold this peer alive.
        WeakEventManager<AccordionListItem, RoutedPropertyChangedEventArgs<bool>>.AddHandler(owner, "IsExpandedChanged", OnOwnerIsExpandedChanged);
    }

    public ExpandCollapseState ExpandCollapseState => ToState(_owner.IsExpanded);

    public override object? GetPattern(PatternInterface patternInterface)
    {
        if (patternInterface == PatternInterface.ExpandCollapse)
        {
            return this;
        }

        return base.GetPattern(patternInterface);
    }

    public void Expand()
    {
        SetExpanded(isExpanded: true);
    }

    public void Collapse()
    {
        SetExpanded(isExpanded: false);
    }

    private static ExpandCollapseState ToState(bool isExpanded)
    {
        if (!isExpanded)
        {
            return ExpandCollapseState.Collapsed;
        }

        return ExpandCollapseState.Expanded;
    }

    private void OnOwnerIsExpandedChanged(object? sender, RoutedPropertyChangedEventArgs<bool> e)
    {
        if (!EqualityComparer<bool>.Default.Equals(e.OldValue, e.NewValue))
        {
            RaisePropertyChangedEvent(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, ToState(e.OldValue), ToState(e.NewValue));
        }
    }

    private void SetExpanded(bool isExpanded)
    {
        if (!IsEnabled())
        {
            throw new ElementNotEnabledException();
        }

        // SetCurrentValue changes the value without replacing a binding or style setter on
        // IsExpanded with a local value.
        _owner.SetCurrentValue(AccordionListItem.IsExpandedProperty, isExpanded);
    }
}
