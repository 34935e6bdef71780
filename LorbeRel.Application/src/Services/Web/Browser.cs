using System.Diagnostics;
using BrareVan.LorbeRel.Shell.Abstractions;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Services.Web;

/// <summary> Opens web links in the user's default browser; only absolute http(s) links are opened. </summary>
public class Browser : IBrowser
{
    private readonly ILogger<Browser> _logger;

    public Browser(ILogger<Browser> logger)
    {
        _logger = logger;
    }

    public Task<bool> Open(string url) => Task.FromResult(Launch(url));

    public Task<bool> OpenTrustedUrl(string trustedUrl) => Task.FromResult(Launch(trustedUrl));

    public Task<bool> OpenTrustedWebLink(string url) => Task.FromResult(Launch(url));

    private bool Launch(string url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp))
        {
            _logger.LogWarning("Not a web link, not opened: {Url}", url);
            return false;
        }

        try
        {
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true })?.Dispose();
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "The browser could not be started");
            return false;
        }
    }
}
