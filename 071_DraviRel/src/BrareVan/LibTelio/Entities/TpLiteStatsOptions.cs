/*
 * Immutable options where only the DNS server IP list is required; every other setting is nullable
 * and defaults to null.
 */
namespace BrareVan.LibTelio.Entities;

public record TpLiteStatsOptions(string[] DnsServerIps, ulong? BlockedDomainsBufferSize = null, ulong? CallbackIntervalS = null, ulong? CacheSize = null, ulong? MaxOpenRequests = null, bool? ForcePlaintextDns = null);
