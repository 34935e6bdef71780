/*
 * Moves the wizard on; the ChangeWizardStep handler calls it.
 */
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.WizardSteps;

public interface IWizardStepsExecutor
{
    Task NextStep();
}
