/*
 * Exception raised for invalid ticket requests and for wrapped network or cancellation failures
 * while sending.
 */
namespace BrareVan.HelpDesk.Contracts.Errors;

public class HelpDeskFailedException : Exception
{
    public HelpDeskFailedException(string message)
        : base(message) { }

    public HelpDeskFailedException(string message, Exception innerException)
        : base(message, innerException) { }
}
