using System.Windows.Controls;

namespace BrareVan.TelriRen.WizardSteps.Steps.Welcome;

public partial class WelcomeView : UserControl
{
    public WelcomeView()
    {
        InitializeComponent();
    }
}
