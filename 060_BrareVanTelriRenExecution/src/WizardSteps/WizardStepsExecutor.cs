/*
 * Drives a linear wizard. Run as a concurrent startup action, it sorts every registered step by
 * Weight into a linked list and activates the first one. Each NextStep call finishes the current
 * step and activates the one after it. CurrentStep is the only navigation state, and it is shared
 * because one instance fills both roles.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Execution.Startup.Actions;
using BrareVan.TelriRen.Shared.Requests;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.WizardSteps;

public class WizardStepsExecutor : IStartupAction, IWizardStepsExecutor
{
    private readonly IEnumerable<IWizardStep> _wizardStepsImplementations;
    private readonly IMediator _mediator;
    private readonly ILogger<WizardStepsExecutor> _logger;
    private LinkedList<IWizardStep> WizardSteps { get; set; } = new();
    private LinkedListNode<IWizardStep>? CurrentStep { get; set; }

    public WizardStepsExecutor(IEnumerable<IWizardStep> wizardStepsImplementations, IMediator mediator, ILogger<WizardStepsExecutor> logger)
    {
        _wizardStepsImplementations = wizardStepsImplementations;
        _mediator = mediator;
        _logger = logger;
    }

    /// <summary>
    /// Also true when no step is current, which makes NextStep do nothing before Execute runs or
    /// when there are no steps.
    /// </summary>
    private bool IsLastStep => CurrentStep?.Next == null;

    public int Weight => 0;

    public async Task Execute()
    {
        LoadWizardSteps();
        await ActivateFirstStep();
    }

    public async Task NextStep()
    {
        await (CurrentStep?.Value.OnFinished() ?? Task.CompletedTask);

        // On the last step OnFinished still runs but the step stays current, so repeated calls
        // finish it again.
        if (!IsLastStep)
        {
            await ChangeCurrentStep(CurrentStep?.Next);
        }
    }

    private void LoadWizardSteps()
    {
        // OrderBy is stable, so steps with equal Weight keep their registration order.
        WizardSteps = new LinkedList<IWizardStep>(_wizardStepsImplementations.OrderBy(step => step.Weight));
    }

    private async Task ActivateFirstStep()
    {
        _logger.LogInformation("Activating first step");
        CurrentStep = WizardSteps.First;
        await ActivateCurrentStep();
    }

    private async Task ChangeCurrentStep(LinkedListNode<IWizardStep>? stepToActivate)
    {
        CurrentStep = stepToActivate;
        await ActivateCurrentStep();
    }

    private async Task ActivateCurrentStep()
    {
        _logger.LogInformation("Activating current step");
        // A step that is not an ObservableObject is sent as null, and OnActivated still runs
        // afterwards.
        await _mediator.Send(new SetMainViewActiveItem(CurrentStep?.Value as ObservableObject));
        await (CurrentStep?.Value.OnActivated() ?? Task.CompletedTask);
    }
}
