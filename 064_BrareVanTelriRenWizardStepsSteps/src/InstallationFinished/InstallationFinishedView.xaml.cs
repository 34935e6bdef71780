using System.Windows.Controls;

namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;

/// <summary>
///Interaction logic for InstallationFinishedView.xaml
/// </summary>
public partial class InstallationFinishedView : UserControl
{
    /// <summary>
    /// Holds no logic; the bindings come from InstallationFinishedViewModel.
    /// </summary>
    public InstallationFinishedView()
    {
        InitializeComponent();
    }
}
