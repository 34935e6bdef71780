/*
 * Abstract base for button actions; each subclass reports its action type.
 */
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

public abstract record ButtonAction
{
    public abstract ButtonActionType ActionType { get; }
}
