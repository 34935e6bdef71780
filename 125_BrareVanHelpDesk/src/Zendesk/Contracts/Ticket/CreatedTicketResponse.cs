using System.Text.Json.Serialization;

namespace BrareVan.HelpDesk.Zendesk.Contracts.Ticket;

public class CreatedTicketResponse
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
}
