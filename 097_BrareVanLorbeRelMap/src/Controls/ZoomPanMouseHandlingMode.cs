namespace BrareVan.LorbeRel.Map.Controls;

/// <summary>
/// This enum specifies the supported mouse handling modes for
/// drag zooming, panning and zooming.
/// </summary>
internal enum ZoomPanMouseHandlingMode
{
    /// <summary>
    /// No special mouse button handling takes place. Use default
    /// event handling.
    /// </summary>
    None = 0,

    /// <summary>
    /// Pan the content with the left mouse button.
    /// </summary>
    Panning = 1,

    /// <summary>
    /// Zoom the content with the left mouse button.
    /// </summary>
    Zooming = 2
}
