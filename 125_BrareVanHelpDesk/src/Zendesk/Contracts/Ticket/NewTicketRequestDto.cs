/*
 * Request body whose single property serializes under the JSON key "request".
 */
using System.Text.Json.Serialization;
using BrareVan.HelpDesk.Zendesk.Contracts.Ticket;

namespace BrareVan.HelpDesk.Zendesk.Contracts.Ticket;
public class NewTicketRequestDto
{
    [JsonPropertyName("request")]
    public NewTicketRequest? Request { get; set; }
}
