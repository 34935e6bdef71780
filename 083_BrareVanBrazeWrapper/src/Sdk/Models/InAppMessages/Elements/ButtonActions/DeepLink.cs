/*
 * Button action for a deep link, whose target Uri must be set at initialization.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

using System;
using BrareVan.BrazeWrapper.Models.Types;

public record DeepLink : ButtonAction
{
    public override ButtonActionType ActionType => ButtonActionType.DeepLink;

    public required Uri ActionTarget { get; init; }
}
