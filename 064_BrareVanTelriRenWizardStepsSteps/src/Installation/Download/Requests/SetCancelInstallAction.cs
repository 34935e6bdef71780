using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;

/// <summary>
/// MediatR request with no data and no response value.
/// </summary>
public sealed record SetCancelInstallAction : IRequest;
