/*
 * Loads the group view's XAML and hands UI Automation a PassThroughAutomationPeer in place of the
 * default peer.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;

namespace BrareVan.LorbeRel.Shell.Settings.Views;

public partial class GroupView
{
    public GroupView() => InitializeComponent();

    protected override AutomationPeer OnCreateAutomationPeer() => new PassThroughAutomationPeer(this);
}
