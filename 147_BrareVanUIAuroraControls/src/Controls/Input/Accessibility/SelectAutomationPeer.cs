/*
 * Maps UI Automation requests onto the owning Select. Expand and Collapse open and close its
 * drop-down, SetValue selects an option by its text, and Value reads SelectedItemText. Expand,
 * Collapse and SetValue each check IsEnabled first and throw ElementNotEnabledException on a
 * disabled control. The internal Raise methods turn open-state and selection changes into
 * automation property-changed events.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Input.Accessibility;

/// <summary>
/// Exposes <see cref="Select"/> to UI Automation as a combo-box peer with both <see cref="IExpandCollapseProvider"/> and
/// <see cref="IValueProvider"/> patterns.
/// </summary>
public class SelectAutomationPeer : FrameworkElementAutomationPeer, IExpandCollapseProvider, IValueProvider
{
    public SelectAutomationPeer(Select owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Owner is the Select given to the constructor, so this cast always succeeds.
    /// </summary>
    private Select Select => (Select)Owner;

    public ExpandCollapseState ExpandCollapseState => ToState(Select.IsPopoverOpen);

    public string Value => Select.SelectedItemText;

    /// <summary>
    /// A disabled Select reports read-only, which matches SetValue throwing when the control is
    /// disabled.
    /// </summary>
    public bool IsReadOnly => !IsEnabled();

    public override object? GetPattern(PatternInterface patternInterface)
    {
        // The peer implements both patterns, so it returns itself for them; every other pattern
        // goes to the base peer.
        if (patternInterface is PatternInterface.ExpandCollapse or PatternInterface.Value)
        {
            return this;
        }

        return base.GetPattern(patternInterface);
    }

    public void Expand()
    {
        EnsureEnabled();
        Select.OpenDropDown();
    }

    public void Collapse()
    {
        EnsureEnabled();
        Select.CloseDropDown();
    }

    public void SetValue(string value)
    {
        EnsureEnabled();
        // A false result means no option matched the text, and the caller then gets an
        // ArgumentException that names the value.
        if (!Select.SelectByText(value))
        {
            throw new ArgumentException($"No option matches '{value}'.", nameof(value));
        }
    }

    /// <summary>
    /// Converts the open flags into pattern states. For example, false then true raises Collapsed
    /// to Expanded.
    /// </summary>
    internal void RaiseExpandCollapseChanged(bool oldValue, bool newValue)
    {
        RaisePropertyChangedEvent(
            ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty,
            ToState(oldValue),
            ToState(newValue));
    }

    internal void RaiseValueChanged(string? oldValue, string? newValue)
    {
        RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.ComboBox;
    }

    protected override string GetClassNameCore()
    {
        return "Select";
    }

    /// <summary>
    /// Returns an empty list, so automation clients see the Select as one element and get no option
    /// items from it.
    /// </summary>
    protected override List<AutomationPeer> GetChildrenCore()
    {
        return new List<AutomationPeer>();
    }

    /// <summary>
    /// GenericAutomationPeer.ComposeName receives the owner and the name the base peer would
    /// report.
    /// </summary>
    protected override string GetNameCore()
    {
        return GenericAutomationPeer.ComposeName(Owner, base.GetNameCore());
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return GenericAutomationPeer.ComposeLocalizedControlType(Owner, base.GetLocalizedControlTypeCore());
    }

    private static ExpandCollapseState ToState(bool isOpen)
    {
        return isOpen ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;
    }

    private void EnsureEnabled()
    {
        if (!IsEnabled())
        {
            throw new ElementNotEnabledException();
        }
    }
}
