namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Represents a warning that occurred during a PDP operation.
/// </summary>
public readonly record struct Warning
{
    /// <summary>
    /// Gets the reason for the warning.
    /// </summary>
    public required string Reason { get; init; }
    /// <summary>
    /// Gets the warning code associated with the reason.
    /// </summary>
    public required int Code { get; init; }
    /// <summary>
    /// Gets an optional, additional context for the warning.
    /// </summary>
    public string? Context { get; init; }
}
