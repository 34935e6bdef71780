/*
 * Base for clickable elements; Actions is an empty array when not initialised.
 */
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public abstract record ClickableElement : ContentElement
{
    public ButtonAction[] Actions { get; init; } = [];
}
