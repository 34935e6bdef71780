/*
 * Carries the fields of one help desk ticket plus its attachments and tags, which start as empty
 * lists rather than null.
 */
namespace BrareVan.HelpDesk.Contracts;

public class TicketRequest
{
    public TicketRequest(string subject, string message, string name, string email)
    {
        Subject = subject;
        Message = message;
        Name = name;
        Email = email;
        // Callers add to these lists after construction.
        Attachments = new List<Attachment>();
        Tags = new List<string>();
    }

    public string Subject { get; set; }
    public string Message { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public List<Attachment> Attachments { get; set; }
    public List<string> Tags { get; set; }
}
