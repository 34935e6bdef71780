/*
 * Button action that closes the in-app message; it carries only its type.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

using BrareVan.BrazeWrapper.Models.Types;

public record CloseMessage : ButtonAction
{
    public override ButtonActionType ActionType => ButtonActionType.CloseMessage;
}
