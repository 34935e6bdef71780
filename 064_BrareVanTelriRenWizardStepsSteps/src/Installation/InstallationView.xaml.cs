/*
 * Code-behind for the installation step's user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation;

public partial class InstallationView : UserControl
{
    public InstallationView()
    {
        InitializeComponent();
    }
}
