/*
 * MediatR request with no data that asks its handler to change the wizard step.
 */
using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

public sealed record ChangeWizardStep : IRequest;
