/*
 * Code-behind for the enable-audit-policy user control; the constructor does nothing but load its
 * XAML content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for EnableAuditPolicyView.xaml
    /// </summary>
    public partial class EnableAuditPolicyView : UserControl
    {
        public EnableAuditPolicyView()
        {
            InitializeComponent();
        }
    }
}
