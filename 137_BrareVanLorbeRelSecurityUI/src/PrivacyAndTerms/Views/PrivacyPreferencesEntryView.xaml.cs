/*
 * Code-behind for a user control that loads its XAML and supplies a PassThroughAutomationPeer for
 * it in place of the default automation peer.
 */
using System.Windows.Controls;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;

namespace BrareVan.LorbeRel.Security.UI.PrivacyAndTerms.Views
{
    /// <summary>
    /// Interaction logic for PrivacyPreferencesEntryView.xaml
    /// </summary>
    public partial class PrivacyPreferencesEntryView : UserControl
    {
        public PrivacyPreferencesEntryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF calls this when automation clients ask for the control's peer, and this peer wraps
        /// the control.
        /// </summary>
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new PassThroughAutomationPeer(this);
        }
    }
}
