using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

public sealed record SetSecondaryNavigationButtonEnabledState(bool IsEnabled) : IRequest;
