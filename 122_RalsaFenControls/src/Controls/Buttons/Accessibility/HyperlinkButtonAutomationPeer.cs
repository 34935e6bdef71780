/*
 * An automation peer for hyperlink buttons that changes three things screen readers hear: help
 * text, name and control type. When the owner's custom type position is BeforeName, the custom
 * type name becomes part of the name and the control type is returned empty, so the type is not
 * announced twice. For example, a type name "Link" and a name "Settings" give the name "Link,
 * Settings" and no separate control type. For any other position, the name is left alone and the
 * custom type name, or the base value, is reported as the control type.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Buttons.Accessibility;

public class HyperlinkButtonAutomationPeer : ButtonAutomationPeer
{
    public HyperlinkButtonAutomationPeer(StandardButton owner) : base(owner)
    {
    }

    protected override string GetHelpTextCore()
    {
        // Owners that are not HyperlinkButton, or that have the flag off, use the base help text,
        // which WPF falls back to the tooltip for. With the flag on, only the explicit
        // AutomationProperties.HelpText is read.
        if ((Owner as HyperlinkButton)?.IgnoreTooltipWhenNarrating != true) return base.GetHelpTextCore();

        return AutomationProperties.GetHelpText(Owner);
    }

    protected override string GetNameCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypePosition(Owner) !=
               NarratedTypePosition.BeforeName
            ? base.GetNameCore()
            : $"{ExtendedAutomationProperties.GetCustomLocalizedTypeName(Owner)}, {base.GetNameCore()}";
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypePosition(Owner) ==
               NarratedTypePosition.BeforeName
            ? string.Empty
            : ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner,
                base.GetLocalizedControlTypeCore());
    }
}
