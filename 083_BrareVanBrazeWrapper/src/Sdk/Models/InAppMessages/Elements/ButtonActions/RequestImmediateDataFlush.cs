/*
 * Button action requesting an immediate data flush; it carries only its action type.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

using BrareVan.BrazeWrapper.Models.Types;

public record RequestImmediateDataFlush : ButtonAction
{
    public override ButtonActionType ActionType => ButtonActionType.RequestImmediateDataFlush;
}
