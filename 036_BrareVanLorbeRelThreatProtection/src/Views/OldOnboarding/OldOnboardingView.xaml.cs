/*
 * Code-behind for a WPF user control that only builds its XAML-defined layout.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.OldOnboarding
{
    /// <summary>
    /// Interaction logic for OldOnboardingView.xaml
    /// </summary>
    public partial class OldOnboardingView : UserControl
    {
        public OldOnboardingView()
        {
            // Without this call the control's XAML content is never loaded.
            InitializeComponent();
        }
    }
}
