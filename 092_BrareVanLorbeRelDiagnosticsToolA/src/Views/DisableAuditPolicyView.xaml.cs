/*
 * Code-behind for the disable-audit-policy user control; the constructor does nothing but load its
 * XAML content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for DisableAuditPolicyView.xaml
    /// </summary>
    public partial class DisableAuditPolicyView : UserControl
    {
        public DisableAuditPolicyView()
        {
            InitializeComponent();
        }
    }
}
