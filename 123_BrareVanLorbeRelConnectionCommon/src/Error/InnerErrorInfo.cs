/*
 * Bundles the inner error, manager version and message passed to error handling.
 */
namespace BrareVan.LorbeRel.Connection.Common.Error;

public record class InnerErrorInfo(string InnerError, string ManagerVersion, string ErrorMessage);
