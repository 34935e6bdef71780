/*
 * Carries one EnsConnectionError value as a small value-type event.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;

public record struct EnsConnectionErrorOccurred(EnsConnectionError Error);
