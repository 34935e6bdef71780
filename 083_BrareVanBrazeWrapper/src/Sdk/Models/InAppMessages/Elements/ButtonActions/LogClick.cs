/*
 * Button action for logging a click, carrying a required string value.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

using BrareVan.BrazeWrapper.Models.Types;

public record LogClick : ButtonAction
{
    public override ButtonActionType ActionType => ButtonActionType.LogClick;

    public required string Value { get; init; }
}
