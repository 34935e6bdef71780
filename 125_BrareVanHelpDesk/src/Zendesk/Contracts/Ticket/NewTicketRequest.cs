using System.Text.Json.Serialization;

namespace BrareVan.HelpDesk.Zendesk.Contracts.Ticket;

public class NewTicketRequest
{
    [JsonPropertyName("requester")]
    public Requester? Requester { get; set; }

    [JsonPropertyName("subject")]
    public string? Subject { get; set; }

    [JsonPropertyName("ticket_form_id")]
    public long TicketFormId { get; set; }

    [JsonPropertyName("comment")]
    public Comment? Comment { get; set; }
}

public class Requester
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("email")]
    public string? Email { get; set; }
}

/// <summary>
/// Uploads lists the tokens of files uploaded before, which attaches them to the ticket.
/// </summary>
public class Comment
{
    [JsonPropertyName("body")]
    public string? Body { get; set; }

    [JsonPropertyName("uploads")]
    public List<string>? Uploads { get; set; }
}
