/*
 * Carries an optional inner error, the manager version and an optional error message together.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.Error;

public record InnerErrorInfo(string? InnerError, string ManagerVersion, string? ErrorMessage);
