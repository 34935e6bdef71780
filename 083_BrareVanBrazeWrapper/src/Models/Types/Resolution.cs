namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents a resolution of the device.
/// </summary>
public record struct Resolution
{
    /// <summary>
    /// Gets width of the device.
    /// </summary>
    public required int Width { get; init; }

    /// <summary>
    /// Gets height of the device.
    /// </summary>
    public required int Height { get; init; }
}
