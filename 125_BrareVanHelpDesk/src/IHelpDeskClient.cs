/*
 * Entry point for sending a ticket and receiving its new id.
 */
using BrareVan.HelpDesk.Contracts;

namespace BrareVan.HelpDesk;

public interface IHelpDeskClient
{
    Task<int> SendTicket(TicketRequest request);
}
