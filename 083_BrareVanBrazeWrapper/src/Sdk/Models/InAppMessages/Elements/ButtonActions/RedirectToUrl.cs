/*
 * Button action that redirects to a URL, held as a Uri that must be set at initialization.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

using System;
using BrareVan.BrazeWrapper.Models.Types;

public record RedirectToUrl : ButtonAction
{
    public override ButtonActionType ActionType => ButtonActionType.RedirectToUrl;

    public required Uri ActionTarget { get; init; }
}
