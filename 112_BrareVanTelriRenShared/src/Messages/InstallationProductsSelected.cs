using MediatR;

namespace BrareVan.TelriRen.Shared.Messages;

/// <summary>
/// Published when the user starts the installation with the products chosen on the selection step.
/// </summary>
public sealed record InstallationProductsSelected(
    bool IsLorbeRelSelected,
    bool IsLorbeRelExtensionSelected,
    bool IsRalreRaExtensionSelected,
    bool IsLorbeRelReinstall) : INotification;
