namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

/// <summary>
/// API error response.
/// </summary>
/// <param name="Code">Error code from backend.</param>
/// <param name="Message">Error message from bakend.</param>
public sealed record Error(int Code, string Message);
