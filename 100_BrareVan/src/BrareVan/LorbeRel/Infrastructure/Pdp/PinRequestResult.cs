namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Final result of the requested set of pins.
/// </summary>
public enum PinRequestResult
{
    /// <summary>
    /// Successfully found the requested set of pins.
    /// </summary>
    Success,

    /// <summary>
    /// Error occured while searching for the requested set of pins.
    /// </summary>
    Error,

    /// <summary>
    /// No pins found for the requested host.
    /// </summary>
    NoPinsFound,
}
