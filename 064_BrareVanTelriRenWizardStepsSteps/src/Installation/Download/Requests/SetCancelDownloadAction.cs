using MediatR;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;

/// <summary>
/// MediatR request that carries a pausable and returns no response.
/// </summary>
public sealed record SetCancelDownloadAction(IPausable Pausable) : IRequest;
