namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

/// <summary>
/// Query parameter.
/// </summary>
/// <param name="Name">Query parameter name.</param>
/// <param name="Value">Query parameter value.</param>
public sealed record QueryParameter(string Name, string Value, bool Sanitize = false);
