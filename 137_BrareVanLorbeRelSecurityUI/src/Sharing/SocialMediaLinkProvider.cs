/*
 * Builds share links for Facebook, Messenger, Twitter, WhatsApp, plain mailto, Gmail and LinkedIn,
 * and returns each one as a string. Each method starts from one of the fixed base addresses below
 * and adds query parameters through the AddNonEmptyParameter extension, except the mailto link,
 * which is assembled by hand with a StringBuilder. Optional values are checked before being added,
 * so an omitted value leaves its parameter out. The methods share no mutable state and can be
 * called in any order.
 */
using System;
using System.Linq;
using System.Text;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Security.Contracts.Extensions;

namespace BrareVan.LorbeRel.Security.UI.Sharing;

public class SocialMediaLinkProvider : ISocialMediaLinkProvider
{
    private const string FacebookSimpleShareLink = "https://www.facebook.com/sharer/sharer.php";
    private const string FacebookDialogShareLink = "https://www.facebook.com/dialog/share";
    private const string MessengerShareLink = "http://www.facebook.com/dialog/send";
    private const string TwitterShareLink = "https://twitter.com/intent/tweet";
    private const string WhatsAppWebShareLink = "https://api.whatsapp.com/send";
    private const string WhatsAppDeeplinkShareLink = "whatsapp://send";
    private const string EmailShareLink = "mailto:";
    private const string GmailShareLink = "https://mail.google.com/mail/u/0/?view=cm";
    private const string LinkedinShareLink = "https://www.linkedin.com/sharing/share-offsite/";

    /// <summary>
    /// A null or whitespace appId selects the plain sharer link, which needs only the target URL.
    /// Any other appId selects the dialog link, which carries app_id and an optional redirect.
    /// </summary>
    public string GetFacebookShareUri(Uri uriToShare, string? appId = null, Uri? redirectUri = null)
    {
        if (appId.IsNullOrWhiteSpace())
        {
            return ConstructFacebookSimpleShareUrl(uriToShare);
        }

        return ConstructFacebookDialogShareUrl(appId, uriToShare, redirectUri);
    }

    private string ConstructFacebookSimpleShareUrl(Uri uriToShare)
    {
        return new Uri(FacebookSimpleShareLink).AddNonEmptyParameter("u", uriToShare.ToString())
            .AddNonEmptyParameter("src", "sdkpreparse").ToString();
    }

    private string ConstructFacebookDialogShareUrl(string appId, Uri uriToShare, Uri? redirectUri)
    {
        var facebookShareUri = new Uri(FacebookDialogShareLink)
            .AddNonEmptyParameter("app_id", appId)
            .AddNonEmptyParameter("display", "page")
            .AddNonEmptyParameter("href", uriToShare.ToString());

        // redirect_uri is appended only when a redirect is supplied, so callers without one get a
        // link with just app_id, display and href.
        if (redirectUri is not null)
        {
            facebookShareUri = facebookShareUri.AddNonEmptyParameter("redirect_uri", redirectUri.ToString());
        }

        return facebookShareUri.ToString();
    }

    /// <summary>
    /// Builds the same shape as the Facebook dialog link, but carries the shared address as "link"
    /// rather than "href".
    /// </summary>
    public string GetMessengerShareUri(Uri uriToShare, string? appId, Uri? redirectUri = null)
    {
        var messengerSendUri = new Uri(MessengerShareLink)
            .AddNonEmptyParameter("app_id", appId)
            .AddNonEmptyParameter("display", "page")
            .AddNonEmptyParameter("link", uriToShare.ToString());

        if (redirectUri is not null)
        {
            messengerSendUri = messengerSendUri.AddNonEmptyParameter("redirect_uri", redirectUri.ToString());
        }

        return messengerSendUri.ToString();
    }

    public string GetTwitterShareUri(string? contentToShare = null)
    {
        var twitterShareUri = new Uri(TwitterShareLink);

        // For null or whitespace content, the bare intent address is returned with no text
        // parameter.
        if (!contentToShare.IsNullOrWhiteSpace())
        {
            twitterShareUri = twitterShareUri.AddNonEmptyParameter("text", contentToShare);
        }

        return twitterShareUri.ToString();
    }

    public string GetWhatsAppWebShareUri(string contentToShare)
    {
        var whatsappIntentUri = new Uri(WhatsAppWebShareLink);

        if (!contentToShare.IsNullOrWhiteSpace())
        {
            whatsappIntentUri = whatsappIntentUri.AddNonEmptyParameter("text", contentToShare);
        }

        return whatsappIntentUri.ToString();
    }

    /// <summary>
    /// Same logic as the web variant; only the base address differs, giving an app-scheme link
    /// instead of an https one.
    /// </summary>
    public string GetWhatsAppDeeplinkShareUri(string contentToShare)
    {
        var whatsappIntentUri = new Uri(WhatsAppDeeplinkShareLink);

        if (!contentToShare.IsNullOrWhiteSpace())
        {
            whatsappIntentUri = whatsappIntentUri.AddNonEmptyParameter("text", contentToShare);
        }

        return whatsappIntentUri.ToString();
    }

    public string GetEmailShareUri(
        string? receiver = null,
        string? subject = null,
        string? contentToShare = null)
    {
        // Rejects calls where receiver, subject and body are all null or whitespace, because such
        // a link would carry nothing to prefill.
        if (receiver.IsNullOrWhiteSpace() && subject.IsNullOrWhiteSpace() && contentToShare.IsNullOrWhiteSpace())
        {
            throw new ArgumentException("At least one of email's parameters must be filled.");
        }

        var result = new StringBuilder(EmailShareLink);

        // An invalid receiver is silently dropped rather than rejected, so the link still opens
        // with the subject and body filled in.
        if (!receiver.IsNullOrWhiteSpace() && receiver.IsValidEmail())
        {
            result.Append(receiver);
        }

        result.Append('?');

        if (!subject.IsNullOrWhiteSpace())
        {
            // The subject and body are percent-encoded so reserved characters stay part of the text.
            result.Append($"&subject={Uri.EscapeDataString(subject)}");
        }

        if (!contentToShare.IsNullOrWhiteSpace())
        {
            result.Append($"&body={Uri.EscapeDataString(contentToShare)}");
        }

        return result.ToString();
    }

    public string GetGmailShareUri(
        string? receiver = null,
        string? subject = null,
        string? contentToShare = null,
        string[]? additionalReceivers = null)
    {
        // Each field is added only when present, and the receiver is added only when it passes
        // IsValidEmail.
        var result = new Uri(GmailShareLink);

        if (!receiver.IsNullOrWhiteSpace() && receiver.IsValidEmail())
        {
            result = result.AddNonEmptyParameter("to", receiver);
        }

        if (!subject.IsNullOrWhiteSpace())
        {
            result = result.AddNonEmptyParameter("su", subject);
        }

        if (!contentToShare.IsNullOrWhiteSpace())
        {
            result = result.AddNonEmptyParameter("body", contentToShare);
        }

        if (additionalReceivers is not null)
        {
            if (additionalReceivers.Any(x => x.IsValidEmail()))
            {
                result = result.AddNonEmptyParameter(
                    "bcc",
                    string.Join(", ", additionalReceivers.Where(x => x.IsValidEmail())));
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// LinkedIn takes only the address to share, sent as the "url" parameter.
    /// </summary>
    public string GetLinkedInShareUri(Uri uriToShare)
    {
        var result = new Uri(LinkedinShareLink)
            .AddNonEmptyParameter("url", uriToShare.ToString());

        return result.ToString();
    }
}
