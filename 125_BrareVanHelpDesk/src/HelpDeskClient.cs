/*
 * Sends a ticket in three awaited steps. It uploads each attachment to get a token, creates the
 * ticket with those tokens in its comment, then tags the new ticket by its returned id. Validation
 * runs first, outside the try. Only cancellation and HTTP failures are rewrapped as
 * HelpDeskFailedException; other exceptions propagate unchanged.
 */
using System.Net.Http;
using BrareVan.HelpDesk.Contracts;
using BrareVan.HelpDesk.Contracts.Errors;
using BrareVan.HelpDesk.Zendesk;
using BrareVan.HelpDesk.Zendesk.Contracts.Tags;
using BrareVan.HelpDesk.Zendesk.Contracts.Ticket;
using BrareVan.HelpDesk.Zendesk.Contracts.Upload;

namespace BrareVan.HelpDesk;

public class HelpDeskClient : IHelpDeskClient
{
    /// <summary>
    /// Form id set on every ticket this client creates.
    /// </summary>
    internal const long DiagnosticsTicketFormId = 37696557452561;
    private readonly IHelpDesk _helpDesk;

    public HelpDeskClient(IHelpDesk helpDesk)
    {
        _helpDesk = helpDesk;
    }

    /// <summary>
    /// Returns the id the service assigned to the created ticket.
    /// </summary>
    public async Task<int> SendTicket(TicketRequest request)
    {
        ThrowIfInvalid(request);
        try
        {
            var attachmentsTokens = await UploadAttachments(request.Attachments);
            NewTicketRequestDto ticketRequestDto = CreateTicketRequestDto(request, attachmentsTokens);
            var createTicketResponse = await _helpDesk.CreateTicket(ticketRequestDto);
            var ticketId = createTicketResponse.Response.Id;
            // Tagging needs the id, so it runs after creation; if it fails, the exception is still
            // thrown although the ticket already exists.
            await AddTagsIfAny(ticketId, request.Tags);
            return ticketId;
        }
        catch (Exception e) when (e is OperationCanceledException or HttpRequestException)
        {
            throw new HelpDeskFailedException(e.Message, e);
        }
    }

    private async Task<List<string>> UploadAttachments(List<Attachment> attachments)
    {
        if (attachments.Count == 0)
        {
            return new List<string>();
        }

        // Uploads run one at a time, so token order matches attachment order.
        var attachmentsTokens = new List<string>(attachments.Count);
        foreach (var attachment in attachments)
        {
            var uploadResponse = await _helpDesk.UploadFile(attachment.Data, attachment.Name);
            attachmentsTokens.Add(uploadResponse.Upload.Token);
        }

        return attachmentsTokens;
    }

    private static NewTicketRequestDto CreateTicketRequestDto(
        TicketRequest request,
        List<string> attachmentsTokens
    )
    {
        return new NewTicketRequestDto
        {
            Request = new NewTicketRequest
            {
                Requester = new Requester { Name = request.Name, Email = request.Email },
                Subject = request.Subject,
                TicketFormId = DiagnosticsTicketFormId,
                Comment = new Comment { Body = request.Message, Uploads = attachmentsTokens },
            },
        };
    }

    private async Task AddTagsIfAny(int ticketId, List<string> tags)
    {
        // No tags means no extra request is made.
        if (tags.Count == 0)
        {
            return;
        }

        await _helpDesk.AddTagsToTicket(ticketId, new TagsDto { Tags = tags });
    }

    /// <summary>
    /// Name, Subject and Message must be non-null and non-empty; they are checked in that order and
    /// the first missing one is reported.
    /// </summary>
    private static void ThrowIfInvalid(TicketRequest request)
    {
        if (string.IsNullOrEmpty(request.Name))
        {
            throw new HelpDeskFailedException("Ticket Name is mandatory field");
        }

        if (string.IsNullOrEmpty(request.Subject))
        {
            throw new HelpDeskFailedException("Ticket Subject is mandatory field");
        }

        if (string.IsNullOrEmpty(request.Message))
        {
            throw new HelpDeskFailedException("Ticket Message is mandatory field");
        }
    }
}
