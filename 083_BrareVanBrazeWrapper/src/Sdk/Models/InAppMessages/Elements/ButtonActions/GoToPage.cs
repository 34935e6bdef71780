/*
 * Button action that goes to another page, named by a required page id string.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

using BrareVan.BrazeWrapper.Models.Types;

public record GoToPage : ButtonAction
{
    public override ButtonActionType ActionType => ButtonActionType.GoToPage;

    public required string TargetPageId { get; init; }
}
