namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
/// Defines the supported status bubble sizes to be added to icon.
/// </summary>
internal enum IconStatusBubbleSize : int
{
    /// <summary>
    /// Zero means no bubble; nonzero values are stored as plain integers, 16 and 24.
    /// </summary>
    None = 0,
    Small = 16,
    Medium = 24
}
