namespace LorbeRel.Core.Errors;

/// <summary>
/// A deep link that could not be handled; the report carries the (desensitized) link and the
/// default browser that delivered it.
/// </summary>
public class DeepLinkException : LorbeRelCoreException
{
    public DeepLinkException(string message, string link, string browser, Exception? innerException)
        : base(message, innerException)
    {
        AddData([new("Link", link), new("Browser", browser)]);
    }
}
