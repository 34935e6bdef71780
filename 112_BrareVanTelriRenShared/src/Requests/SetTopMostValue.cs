using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

/// <summary>
/// Keeps the installer window above other windows (true) or releases it (false).
/// </summary>
public sealed record SetTopMostValue(bool IsTopMost) : IRequest;
