using MediatR;

namespace BrareVan.TelriRen.Shared.PopupService;

/// <summary>
/// Raises or lowers the main window's overlay while a popup is open.
/// </summary>
public sealed record ChangeOverlayState(bool IsVisible) : IRequest;
