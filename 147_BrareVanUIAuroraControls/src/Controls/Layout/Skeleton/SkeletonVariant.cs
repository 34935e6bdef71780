namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Skeleton;

/// <summary>
/// Picks the placeholder shape a skeleton draws while its real content is loading.
/// </summary>
public enum SkeletonVariant
{
    /// <summary>
    /// Use this for single-line headings/titles.
    /// </summary>
    ShortText,

    /// <summary>
    /// Use this for multi-line text skeleton.
    /// </summary>
    Paragraph,

    /// <summary>
    /// Use this for button-like element.
    /// </summary>
    Button
}
