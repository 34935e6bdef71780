/*
 * Items control whose only change is to supply a PassThroughAutomationPeer for itself in place of
 * the default automation peer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;

namespace BrareVan.LorbeRel.Shell.Settings.Controls;

[ExcludeFromCodeCoverage]
internal class SectionItemsControl : ItemsControl
{
    protected override AutomationPeer OnCreateAutomationPeer() => new PassThroughAutomationPeer(this);
}
