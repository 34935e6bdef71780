/*
 * Sets the User-Agent header to a fixed-format string, built once per instance from the
 * configuration snapshot taken at construction.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http.Configuration;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers.Setters;

internal class UserAgentHeaderSetter : IRequestHeaderSetter
{
    private readonly string _userAgentHeader;

    public UserAgentHeaderSetter(IOptionsSnapshot<HttpConfig> config) => _userAgentHeader = GetUserAgentHeader(config.Value);

    public Task Process(HttpRequestCommand requestCommand)
    {
        requestCommand.PreparedRequest.Headers.SetUserAgent(_userAgentHeader);
        return Task.CompletedTask;
    }

    /// <summary>
    /// For example, app name App, version 1.2 and OS 10 give "App windows (main/1.2) windows/10".
    /// </summary>
    private static string GetUserAgentHeader(HttpConfig configuration) =>
        $"{configuration.Header.UserAgentAppName} windows (main/{configuration.Version}) windows/{configuration.Header.Os}";
}
