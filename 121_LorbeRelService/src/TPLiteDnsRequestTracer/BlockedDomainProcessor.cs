/*
 * Drains the channel of domain names and, only while the VPN reports Connected, sends an A query
 * for each non-blank name. It reads the primary name server from the first SOA record in the
 * response. If that name contains a category marker, it stores a single-count hourly statistics
 * entry. A failure on one domain is logged and the loop continues; cancellation ends the loop.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using DnsClient;
using DnsClient.Protocol;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;
using LorbeRel.Service.TPLiteDnsRequestTracer.Exceptions;

namespace LorbeRel.Service.TPLiteDnsRequestTracer;

public sealed class BlockedDomainProcessor : IBlockedDomainProcessor
{
    private readonly ILogger<BlockedDomainProcessor> _logger;
    private readonly ITpLiteStatisticsStorageService _storageService;
    private readonly IVpnConnectionManager _vpnConnectionManager;

    public BlockedDomainProcessor(
        ILogger<BlockedDomainProcessor> logger,
        ITpLiteStatisticsStorageService storageService,
        IVpnConnectionManager vpnConnectionManager)
    {
        _logger = logger;
        _storageService = storageService;
        _vpnConnectionManager = vpnConnectionManager;
    }

    public async Task Process(ILookupClient lookupClient, Channel<DomainName> blockedDomains, CancellationToken token)
    {
        _logger.LogInformation("Blocked domain processor started");
        try
        {
            await foreach (var currentDomain in blockedDomains.Reader.ReadAllAsync(token))
            {
                try
                {
                    // Blank names and names read while the VPN is not connected are dropped, not
                    // kept for later.
                    if(!string.IsNullOrWhiteSpace(currentDomain.Domain) && _vpnConnectionManager.VpnStatus.State == VpnState.Connected)
                    {
                        await ProcessBlockedDomain(lookupClient, currentDomain, token);
                    }
                }
                catch (Exception e)
                {
                    _logger.LogErrorReport(e, "Failed to process blocked domain");
                }
            }
        }
        catch (OperationCanceledException e)
        {
            _logger.LogInformation(e, "Blocked domains processing stopped due to cancellation");
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Error while processing blocked domains");
        }
        _logger.LogInformation("Blocked domain processor stopped");
    }

    private async Task ProcessBlockedDomain(ILookupClient lookupClient, DomainName blockedDomain, CancellationToken token)
    {
        var primaryNameServer = await GetPrimaryNameServer(lookupClient, blockedDomain, token);

        // A response with no SOA record, or an SOA record with an empty MName, records nothing.
        if (string.IsNullOrWhiteSpace(primaryNameServer))
        {
            return;
        }
        
        var entry = MapPrimaryNameServerToTpLiteStatistics(primaryNameServer);
        if (entry is not null)
        {
            await _storageService.Add(entry);
        }
    }

    private static async Task<string> GetPrimaryNameServer(ILookupClient lookupClient, DomainName blockedDomain,
        CancellationToken token)
    {
        IDnsQueryResponse? queryResponse = null;
        try
        {
            queryResponse = await lookupClient.QueryAsync(blockedDomain.Domain, QueryType.A, QueryClass.IN, token);
        }
        catch(Exception)
        {
            // Every failure, cancellation included, becomes this exception. A cancel during a
            // query is therefore logged by the per-item catch, and the next ReadAllAsync call then
            // throws OperationCanceledException.
            throw new ThreatProtectionLiteDnsLookupException("Failed to fetch blocked DNS domain");
        }

        // AllRecords spans the answer, authority and additional sections, so an SOA record in the
        // authority section is also found.
        return queryResponse.AllRecords
            .FirstOrDefault(x => x.RecordType == ResourceRecordType.SOA)
            is SoaRecord soaRecord
            ? soaRecord.MName.Value ?? string.Empty
            : string.Empty;
    }

    private static TpLiteStatisticsHourlyCounter? MapPrimaryNameServerToTpLiteStatistics(string primaryNameServer)
    {
        // The malicious check comes first, so a name containing both "malware" and
        // "ads-and-trackers" counts only as malicious; Contains is case-sensitive.
        if(primaryNameServer.Contains("malware") || primaryNameServer.Contains("phishing"))
        {
            // The timestamp is the processing time, not the time of the DNS event.
            return new TpLiteStatisticsHourlyCounter() { Timestamp = DateTime.UtcNow, MaliciousWebsitesBlocked = 1 };
        }

        if (primaryNameServer.Contains("ads-and-trackers"))
        {
            return new TpLiteStatisticsHourlyCounter() { Timestamp = DateTime.UtcNow, AdsAndTrackersBlocked = 1 };
        }

        return null;
    }
}
