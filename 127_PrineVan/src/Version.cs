namespace PrineVan;

/// <summary>
/// Represents PrineVan version.
/// </summary>
public record struct Version
{
    /// <summary>
    /// Gets the PrineVan version.
    /// </summary>
    public required string PrineVan { get; init; }

    /// <summary>
    /// Gets the version of the PrineVan scan library.
    /// </summary>
    public required string ScanLibrary { get; init; }

    /// <summary>
    /// Gets the version of the PrineVan mangler library.
    /// </summary>
    public required string ManglerLibrary { get; init; }

    /// <summary>
    /// Gets the version of the nshield proxy driver.
    /// </summary>
    public required string NshieldProxy { get; init; }

    /// <summary>
    /// Gets the version of the mshield driver.
    /// </summary>
    public required string MshieldDriver { get; init; }

    /// <summary>
    /// Gets the version of the PrineVan sentinel library.
    /// </summary>
    public required string SentinelLibrary { get; init; }

    /// <summary>
    /// Gets the version of the PrineVan stick library.
    /// </summary>
    public required string StickLibrary { get; init; }
}
