using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification.Elements;

/// <summary>
/// The base type for all available element within modal notifications.
/// </summary>
public abstract record BaseElement;

/// <summary>
/// A heading element for modal notifications.
/// </summary>
/// <param name="Markdown">The heading text in markdown format.</param>
public sealed record HeaderElement(string Markdown) : BaseElement;

/// <summary>
/// A footer element for modal notifications.
/// </summary>
/// <param name="Markdown">The footer text in markdown format.</param>
public sealed record FooterElement(string Markdown) : BaseElement;

/// <summary>
/// A paragraph element for modal notifications.
/// </summary>
/// <param name="Markdown">The paragraph text in markdown format.</param>
public sealed record ParagraphElement(string Markdown) : BaseElement;

/// <summary>
/// A spacer element for modal notifications.
/// </summary>
/// <param name="Height">The spacer's height.</param>
public sealed record SpacerElement(int Height) : BaseElement;

/// <summary>
/// An image element for modal notifications.
/// </summary>
/// <param name="Source">The image URL.</param>
/// <param name="AltText">The image's alt text.</param>
/// <param name="OnClick">The action to perform when the user clicks the image. null if the image is non-clickable.</param>
public sealed record ImageElement(
    Uri Source,
    string AltText,
    Func<ModalButtonActions, CancellationToken, Task>? OnClick = null
) : BaseElement
{
    /// <summary>
    /// Gets a value indicating whether the image is a SVG resource.
    /// </summary>
    public bool IsSvg => Path.GetExtension(Source.AbsolutePath).Equals(".svg", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Gets a value indicating whether the image is clickable.
    /// </summary>
    public bool IsClickable => OnClick != null;
}

/// <summary>
/// A button element for modal notifications.
/// </summary>
/// <param name="Label">The button's label.</param>
/// <param name="OnClick">The action to perform when the user clicks the button.</param>
public sealed record ButtonElement(string Label, Func<ModalButtonActions, CancellationToken, Task> OnClick)
    : BaseElement;

/// <summary>
/// Holds all possible button actions.
/// </summary>
/// <param name="OpenUrl">A function that is called when the user clicks an HTTP(S) URL.</param>
/// <param name="OpenDeepLink">A function that is called when the user clicks a custom URL.</param>
/// <param name="NavigateToPage">A function that is called when the user wants to navigate to a specific page.</param>
/// <param name="Close">A function that is called when the user wants to close the modal.</param>
public sealed record ModalButtonActions(
    Func<Uri, CancellationToken, Task> OpenUrl,
    Func<Uri, CancellationToken, Task> OpenDeepLink,
    Func<string, CancellationToken, Task> NavigateToPage,
    Func<CancellationToken, Task> Close
);
