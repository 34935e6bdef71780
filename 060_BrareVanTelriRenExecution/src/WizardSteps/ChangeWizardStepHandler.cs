/*
 * Handles ChangeWizardStep requests sent through MediatR by moving the shared wizard executor
 * forward one step. The request's contents and the cancellation token are not used.
 */
using MediatR;
using BrareVan.TelriRen.Shared.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.WizardSteps;

public class ChangeWizardStepHandler : AsyncRequestHandler<ChangeWizardStep>
{
    private readonly IWizardStepsExecutor _wizardStepsExecutor;

    public ChangeWizardStepHandler(IWizardStepsExecutor wizardStepsExecutor)
    {
        _wizardStepsExecutor = wizardStepsExecutor;
    }

    protected override async Task Handle(ChangeWizardStep request, CancellationToken cancellationToken)
    {
        await _wizardStepsExecutor.NextStep();
    }
}
