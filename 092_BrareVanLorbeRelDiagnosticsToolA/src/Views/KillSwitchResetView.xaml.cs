/*
 * Code-behind for the kill switch reset user control; the constructor does nothing but load its
 * XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for KillSwitchResetView.xaml
    /// </summary>
    public partial class KillSwitchResetView : UserControl
    {
        public KillSwitchResetView()
        {
            InitializeComponent();
        }
    }
}
