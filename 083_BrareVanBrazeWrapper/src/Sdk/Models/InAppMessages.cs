using System.Diagnostics.CodeAnalysis;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages;

namespace BrareVan.BrazeWrapper.Sdk.Models;

public abstract record InAppMessage
{
    public required string Message { get; init; }
    public required string TriggerId { get; init; }
    public required string MessageClose { get; init; }

    internal IEventService? EventService { get; set; }

    /// <summary>
    /// Records with required members need this so the compiler-generated with-expression copy
    /// compiles; every member, including EventService, must be copied here or clones lose it.
    /// </summary>
    [SetsRequiredMembers]
    protected InAppMessage(InAppMessage original)
    {
        Message = original.Message;
        TriggerId = original.TriggerId;
        MessageClose = original.MessageClose;
        // EventService is not an init property, so without this line a copy made by with would
        // have no event service.
        EventService = original.EventService;
    }

    protected InAppMessage() { }
}

public record ModalDialogMessage : InAppMessage
{
    /// <summary>
    /// ActivePage throws unless exactly one page has PageId equal to ActivePageId; empty, missing
    /// or duplicate ids all fail on access.
    /// </summary>
    public required Page[] Pages { get; init; }
    /// Id of the page that should be displayed first
    /// <see cref="ActivePage"/>
    public required string ActivePageId { get; init; }
    /// Convenience property that returns the <see cref="Page"/> referenced by <see cref="ActivePageId"/>
    public Page ActivePage => Pages.Single(p => p.PageId == ActivePageId);
    /// URL of assets used in this modal dialog message
    public required Uri[] Assets { get; init; }

    /// <summary>
    /// Any new property added to this record must also be assigned here, or with-expression copies
    /// drop it.
    /// </summary>
    [SetsRequiredMembers]
    protected ModalDialogMessage(ModalDialogMessage original) : base(original)
    {
        Pages = original.Pages;
        ActivePageId = original.ActivePageId;
        Assets = original.Assets;
    }

    public ModalDialogMessage() { }
}
