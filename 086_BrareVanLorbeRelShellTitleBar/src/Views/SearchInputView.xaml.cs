/*
 * Search input view that supplies a PassThroughAutomationPeer for UI automation in place of the
 * default peer.
 */
using System.Windows.Automation.Peers;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;

namespace BrareVan.LorbeRel.Shell.TitleBar.Views;

public partial class SearchInputView
{
    public SearchInputView()
    {
        InitializeComponent();
    }
    
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new PassThroughAutomationPeer(this);
    }
}
