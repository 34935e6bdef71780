/*
 * Low-level service operations that HelpDeskClient calls to upload a file, create a ticket and tag
 * it.
 */
using BrareVan.HelpDesk.Zendesk.Contracts.Tags;
using BrareVan.HelpDesk.Zendesk.Contracts.Ticket;
using BrareVan.HelpDesk.Zendesk.Contracts.Upload;

namespace BrareVan.HelpDesk;

public interface IHelpDesk
{
    Task<CreatedTicketResponseDto?> CreateTicket(NewTicketRequestDto request);
    Task<UploadResponseDto?> UploadFile(Stream file, string fileName);
    Task<bool> AddTagsToTicket(int ticketId, TagsDto tags);
}
