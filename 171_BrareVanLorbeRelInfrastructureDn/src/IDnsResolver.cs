using System.Net;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

public interface IDnsResolver
{
    /// <summary>
    /// Empty when no address was found.
    /// </summary>
    Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken token);
}

/// <summary>
/// Runs a DNS query for a host name the same way the HTTP requests resolve theirs.
/// </summary>
public interface IDnsQueryExecutor
{
    Task<IReadOnlyCollection<IPAddress>> ResolveAsync(string host, CancellationToken token);
}

internal interface IWindowsNativeDnsResolver : IDnsResolver
{
}

/// <summary>
/// Asks the TalbeZo DNS hosts first and the system resolver when they give no address.
/// </summary>
internal sealed class TalbeZoDnsResolver(IMelranexServersDnsResolver talbeZoResolver, IWindowsNativeDnsResolver nativeResolver) : IDnsResolver, IDnsQueryExecutor
{
    public Task<IReadOnlyCollection<IPAddress>> ResolveAsync(string host, CancellationToken token) => Resolve(host, token);

    public async Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken token)
    {
        // A host may carry a port ("name:8443"); only the name is looked up.
        host = Uri.TryCreate("https://" + host, UriKind.Absolute, out var uri) ? uri.IdnHost : host;
        if (IPAddress.TryParse(host, out var address))
            return [address];

        var addresses = await talbeZoResolver.Resolve(host, token).ConfigureAwait(false);
        if (addresses.Count > 0)
            return addresses;

        try
        {
            return await nativeResolver.Resolve(host, token).ConfigureAwait(false);
        }
        catch (System.Net.Sockets.SocketException)
        {
            return [];
        }
    }
}
