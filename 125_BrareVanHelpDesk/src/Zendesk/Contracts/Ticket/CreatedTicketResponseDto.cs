using System.Text.Json.Serialization;

namespace BrareVan.HelpDesk.Zendesk.Contracts.Ticket;

/// <summary>
/// default json deserializer convert json on this object and stored it in memory
/// so user can you that data
/// </summary>
///
/// Request Example:
///   curl -v https://{subdomain}.zendesk.com/api/v2/requests.json \
/// -d '{"request": {"requester": {"name": "Roger Wilco", "email": "roger@example.org"}, \
/// "subject": "My printer is on fire!", "comment": { "body": "The smoke is very colorful." }}}' \
/// -H "Content-Type: application/json" -X POST -u {email_address}:{password}
///
/// Response Example:
///  {
///    "request":
///  { "url": "https://company.zendesk.com/api/v2/requests/9.json", "id": 9, "
///    assignee_id": null, "organization_id": null, "status": "open", "type":
///    null, "subject": "My printer is on fire!", "description": "The smoke is
///    very colorful.", "priority": null, "recipient": null, "requester_id": 449686716, "
///    collaborator_ids": [], "email_cc_ids": [], "follower_ids": [], "email_ccs": [], "created_at": "2011-05-05T10:38:52Z", "updated_at": "2011-05-05T10:38:52Z", "custom_fields": [], "satisfaction_rating": null, "sharing_agreement_ids": [], "comment_count": 1, "public": true }
///  }
public class CreatedTicketResponseDto
{
    /// <summary>
    /// The service returns the created ticket under "request", not "ticket"; the client reads its
    /// Id as the ticket number returned to callers.
    /// </summary>
    [JsonPropertyName("request")]
    public CreatedTicketResponse? Response { get; set; }
}
