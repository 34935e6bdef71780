namespace BrareVan.LorbeRel.Security.UI.Sharing;

public interface ISocialMediaLinkProvider
{
    string GetFacebookShareUri(Uri uriToShare, string? appId = null, Uri? redirectUri = null);

    string GetMessengerShareUri(Uri uriToShare, string? appId, Uri? redirectUri = null);

    string GetTwitterShareUri(string? contentToShare = null);

    string GetWhatsAppWebShareUri(string contentToShare);

    string GetEmailShareUri(string? receiver = null, string? subject = null, string? body = null);

    string GetGmailShareUri(string? receiver = null, string? subject = null, string? body = null, string[]? additionalReceivers = null);

    string GetLinkedInShareUri(Uri uriToShare);
}
