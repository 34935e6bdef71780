using System.Diagnostics.CodeAnalysis;
using LorbeRel.Core.Interfaces.Application;

namespace BrareVan.LorbeRel.BrazeNotifications.Services;

/// <summary>
/// Web links from notifications: an absolute http(s) link is valid; a trusted one (fetched by the app
/// itself) must be https and carry no user name or password.
/// </summary>
internal class UrlValidator : IUrlValidator
{
    public bool TryValidateUrl(string url, [NotNullWhen(true)] out Uri? validUrl) =>
        Validate(url, uri => uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp, out validUrl);

    public bool TryValidateTrustedUrl(string url, [NotNullWhen(true)] out Uri? validUrl) =>
        Validate(url, uri => uri.Scheme == Uri.UriSchemeHttps && uri.UserInfo.Length == 0, out validUrl);

    private static bool Validate(string url, Func<Uri, bool> rule, [NotNullWhen(true)] out Uri? validUrl)
    {
        validUrl = Uri.TryCreate(url, UriKind.Absolute, out var uri) && rule(uri) ? uri : null;
        return validUrl is not null;
    }
}
