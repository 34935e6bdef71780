using System.Threading.Tasks;
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Shared.Translations;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BrareVan.TelriRen.WizardSteps.Steps.Welcome;

/// <summary>
/// First wizard step: a greeting with Next to go on and Cancel to leave.
/// </summary>
public class WelcomeViewModel : ObservableObject, IWizardStep
{
    public int Weight => 1;

    public TranslationKeys? PrimaryNavigationButtonTextKey => TranslationKeys.Next;

    public TranslationKeys? SecondaryNavigationButtonTextKey => TranslationKeys.Cancel;

    public bool IsPrimaryNavigationButtonEnabled => true;

    public bool IsSecondaryNavigationButtonEnabled => true;

    public Task OnActivated() => Task.CompletedTask;

    public Task OnFinished() => Task.CompletedTask;
}
