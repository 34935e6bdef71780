/*
 * An automation peer for any FrameworkElement that leaves it out of the control and content views
 * of the UI Automation tree, using the owner's runtime type name as its class name.
 */
using System.Windows;
using System.Windows.Automation.Peers;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;

public sealed class PassThroughAutomationPeer(FrameworkElement owner) : FrameworkElementAutomationPeer(owner)
{
    protected override bool IsControlElementCore() => false;

    protected override bool IsContentElementCore() => false;
    protected override string? GetClassNameCore() => Owner.GetType().Name;
}
