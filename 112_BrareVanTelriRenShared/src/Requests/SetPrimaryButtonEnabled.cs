/*
 * MediatR request carrying one flag to enable or disable the primary button.
 */
using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

public sealed record SetPrimaryButtonEnabled(bool IsEnabled) : IRequest;
