/*
 * Holds a billing alert's display text and analytics labels; each value is set once in the
 * constructor and exposed through getter-only properties.
 */
namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Messages;

public class BillingAlertMessage
{
    public string Body { get; }

    public string LinkText { get; }

    public string Header { get; }

    public string AnalyticsLabel { get; }

    public string ActionAnalyticsLabel { get; }

    /// <summary>
    /// The parameter order (header, body, linkText, analyticsLabel, actionAnalyticsLabel) differs
    /// from the order the properties are declared in, so positional callers must follow this
    /// signature.
    /// </summary>
    public BillingAlertMessage(string header, string body, string linkText, string analyticsLabel, string actionAnalyticsLabel)
    {
        Header = header;
        Body = body;
        LinkText = linkText;
        AnalyticsLabel = analyticsLabel;
        ActionAnalyticsLabel = actionAnalyticsLabel;
    }
}
