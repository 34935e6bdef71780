/*
 * Code-behind for the DNS toggle user control; the constructor just loads its markup-defined
 * content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for DnsToggleView.xaml
    /// </summary>
    public partial class DnsToggleView : UserControl
    {
        public DnsToggleView()
        {
            InitializeComponent();
        }
    }
}
