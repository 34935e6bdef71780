/*
 * Code-behind for a breadcrumb host that loads its XAML and returns no automation peer, which
 * leaves the host itself out of UI Automation.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

public partial class MeshnetBreadcrumbHost : UserControl
{
    public MeshnetBreadcrumbHost()
    {
        InitializeComponent();
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return null!;
    }
}
