/*
 * Configuration root holding header settings, an update channel and a version string.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Configuration;

public class HttpConfig
{
    public Header Header { get; set; } = new Header();
    public string UpdateChannel { get; set; }
    public string Version { get; set; }
}
