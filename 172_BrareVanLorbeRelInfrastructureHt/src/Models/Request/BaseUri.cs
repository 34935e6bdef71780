using System.Net;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

/// <summary>
/// Base uri for building request uris.
/// </summary>
/// <remarks>
/// Returns <see cref="IPAddress"/> if it is set otherwize returns <see cref="HostName"/>.
/// </remarks>
internal sealed record BaseUri
{
    /// <summary>
    /// Request uri base host name.
    /// </summary>
    public string HostName { get; }

    /// <summary>
    /// Uri subdomain (Optional).
    /// </summary>
    public string Subdomain { get; }

    /// <summary>
    /// The host name the request URI is built from.
    /// </summary>
    public string Value => HostName;

    /// <summary>
    /// Ip address of the resolved <see cref="HostName"/>.
    /// </summary>
    public IPAddress? IPAddress { get; internal set; }

    /// <summary>
    /// Uri domain.
    /// </summary>
    public string Domain { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseUri"/> record.
    /// </summary>
    /// <param name="domain">Uri domain.</param>
    /// <param name="subdomain">Uri subdomain (Optional).</param>
    public BaseUri(string domain, string subdomain)
    {
        Domain = domain;
        Subdomain = subdomain;
        // A null, empty or whitespace subdomain gives the bare domain; for example "api" and
        // "example.com" give "api.example.com".
        HostName = string.IsNullOrWhiteSpace(Subdomain) ? Domain : $"{Subdomain}.{Domain}";
    }

    /// <summary>
    /// Once IPAddress is set, the resolved address is used in place of the host name, so a Host
    /// header may be needed to keep the name.
    /// </summary>
    public override string ToString()
        => IPAddress == null ? HostName : IPAddress.ToString();
}
