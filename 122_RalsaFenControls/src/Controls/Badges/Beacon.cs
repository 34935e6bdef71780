/*
 * Points Beacon at its own default style so its theme template is found, and narrates it through
 * the generic peer with an overridable type name.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Badges;

/// <summary>
/// Represents a beacon badge control
/// </summary>
public sealed class Beacon : Badge
{
    static Beacon()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Beacon), new FrameworkPropertyMetadata(typeof(Beacon)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new GenericAutomationPeer(this);
    }
}
