/*
 * Code-behind for a tray WPF user control whose layout is defined in XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Tray
{
    /// <summary>
    /// Interaction logic for ThreatProtectionTrayView.xaml
    /// </summary>
    public partial class ThreatProtectionTrayView : UserControl
    {
        public ThreatProtectionTrayView()
        {
            // Loads the markup's elements into this control when it is constructed.
            InitializeComponent();
        }
    }
}
