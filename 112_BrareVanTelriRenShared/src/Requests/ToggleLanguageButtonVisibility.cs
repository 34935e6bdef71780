using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

public sealed record ToggleLanguageButtonVisibility(bool IsVisible) : IRequest;
