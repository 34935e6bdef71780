using BrareVan.BrazeWrapper.Models.Types;
using System;
using System.Drawing;

namespace BrareVan.BrazeWrapper.Sdk.Models;

/// <summary>
/// Slide-up message to be shown on screen.
/// </summary>
public record SlideUpMessage : InAppMessage
{
    /// <summary>
    /// Slide-up message slide direction.
    /// </summary>
    public required SlideMessageDirection SlideDirection { get; init; }
    /// <summary>
    /// Slide-up message image asset URL.
    /// </summary>
    public Uri? Image { get; init; }
    /// <summary>
    /// Slide-up message image alt text.
    /// </summary>
    public string? ImageAltText { get; init; }
    /// <summary>
    /// Slide-up message action.
    /// </summary>
    public required InAppMessageClickAction ClickAction { get; init; }
    /// <summary>
    /// Slide-up message action URL.
    /// </summary>
    public required Uri Action { get; init; }
    /// <summary>
    /// Slide-up message close button color.
    /// </summary>
    public required Color CloseButtonColor { get; init; }
    /// <summary>
    /// Slide-up message background color.
    /// </summary>
    public required Color BackgroundColor { get; init; }
    /// <summary>
    /// Slide-up message text color.
    /// </summary>
    public required Color TextColor { get; init; }
}
