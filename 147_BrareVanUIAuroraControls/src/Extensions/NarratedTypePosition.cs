namespace BrareVan.UI.Aurora.Controls.Extensions;

/// <summary>
/// Specifies the position of the content type relative to the content name.
/// </summary>
public enum NarratedTypePosition
{
    /// <summary>
    /// Sets whether the type is read before or after the name in narrated text.
    /// </summary>
    AfterName,
    BeforeName,
}
