/*
 * MediatR requests for cancelling each installer phase; CancelDownload carries the IPausable its
 * handler pauses while asking.
 */
using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Requests
{
    internal sealed record CancelDownload(IPausable Pausable) : IRequest;

    internal sealed record CancelInstallation : IRequest;

    internal sealed record CancelPreparation : IRequest;
}
