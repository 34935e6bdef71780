/*
 * Display settings for one modal page; the background image is optional and the close button
 * defaults to false.
 */
using System;

using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages;

public record ModalMetadata
{
    public required InAppModalType DisplayType { get; init; }
    public Uri? BackgroundImageSource { get; init; }
    public bool HasCloseButton { get; init; }
}
