/*
 * Resolves a host name to IPv4 addresses with one A-record query through a lazily created lookup
 * client, bounded by the caller's token and a fixed two-second timeout; any failure is logged and
 * returned as an empty collection.
 */
using DnsClient;
using DnsClient.Protocol;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

internal sealed class DnsResolverInternal : IDnsResolverInternal
{
    private readonly Microsoft.Extensions.Logging.ILogger<DnsResolverInternal> _logger;
    private readonly Lazy<ILookupClient> _lookupClientLazy;
    private const int CancellationTimeoutMs = 2000;
    public DnsResolverInternal(Lazy<ILookupClient> lookupClientLazy, Microsoft.Extensions.Logging.ILogger<DnsResolverInternal> logger)
    {
        _logger = logger;
        _lookupClientLazy = lookupClientLazy;
    }

    public async Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken token)
    {
        try
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromMilliseconds(CancellationTimeoutMs));
            // Cancels when the caller cancels or 2000 ms pass, whichever comes first.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(token, timeout.Token);
            var response = await _lookupClientLazy.Value.QueryAsync(host, QueryType.A, QueryClass.IN, cts.Token).ConfigureAwait(false);

            // Only A records are kept, so a CNAME-only answer yields an empty array.
            return response.Answers.ARecords().Select(x => x.Address).ToArray();
        }
        catch (OperationCanceledException)
        {
            _logger.LogWarning("DNS lookup for {Host} cancelled or timed out", host);
        }
        catch (DnsResponseException ex) when (ex.Code == DnsResponseCode.ConnectionTimeout || ex.InnerException is OperationCanceledException)
        {
            // Timeouts that the library reports as response exceptions are logged as timeouts, not
            // as failures.
            _logger.LogWarning("DNS look up for {Host} timed out", host);
        }
        catch (DnsResponseException ex)
        {
            _logger.LogWarning(ex, "DNS look up failed:");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DNS response parse failed: ");
        }

        // Callers cannot tell a failed lookup from a name with no A records.
        return Array.Empty<IPAddress>();
    }
}
