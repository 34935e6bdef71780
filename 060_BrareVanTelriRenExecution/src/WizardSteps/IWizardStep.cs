/*
 * Contract for one wizard page: activation and finish hooks, a Weight that sets ascending order,
 * and text keys and enabled flags for two navigation buttons.
 */
using BrareVan.TelriRen.Shared.Translations;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.WizardSteps;

public interface IWizardStep
{
    Task OnActivated();

    Task OnFinished();

    int Weight { get; }

    TranslationKeys? PrimaryNavigationButtonTextKey { get; }

    TranslationKeys? SecondaryNavigationButtonTextKey { get; }

    bool IsPrimaryNavigationButtonEnabled { get; }

    bool IsSecondaryNavigationButtonEnabled { get; }
}
