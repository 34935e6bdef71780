/*
 * Holds the options bound from the "EncryptedDns" configuration section. They switch encrypted DNS
 * and ECH on or off, point at the DoH endpoint, list bypassed hosts, and set the timeout, cache,
 * breaker and pooling limits. After binding, NormalizeEncryptedDnsConfig rewrites the values.
 * Every TimeSpan except the TTLs is clamped to between 1 ms and 1 hour. The TTLs are clamped to
 * between 1 ms and 7 days, with the maximum never below the minimum. Integer limits are raised to
 * at least 1, and ConnectTimeout is capped at ConnectBudget, so the defaults of 10 s and 12 s stay
 * unchanged.
 */
using System;
using System.Net;

namespace BrareVan.LorbeRel.JalnoTec.Configuration;

/// <summary>
/// Properties have public setters because the options binder fills them by name; the initial values
/// below apply to any key missing from configuration.
/// </summary>
public class EncryptedDnsConfig
{
    /// <summary>
    /// AddJalnoTec's BindConfiguration reads this section key, so renaming it changes which
    /// configuration keys fill this class.
    /// </summary>
    public const string SectionName = "EncryptedDns";

    /// <summary>
    /// Global enable/disable switch for encrypted DNS name resolution.
    /// When true, resolution can use DoH and establish connections through JalnoTec.
    /// </summary>
    public bool Enabled { get; set; } // default: false

    /// <summary>
    /// Enables ECH for connections through JalnoTec on hosts not listed in <see cref="Hosts"/>.
    /// </summary>
    public bool UseEch { get; set; } // default: false

    /// <summary>
    /// Allows falling back to classic DNS for federated, internal and DoH-bypassed hosts.
    /// </summary>
    public bool FallbackToClassic { get; set; } = true;

    public string DohProviderName { get; set; } = "Cloudflare";
    /// <summary>
    /// The default endpoint is an IP literal, so reaching the DoH server needs no prior lookup of
    /// its own name.
    /// </summary>
    public string DohUrl { get; set; } = "https://1.1.1.1/dns-query";
    /// <summary>
    /// Null whenever DohUrl is not a well-formed absolute URI, such as a relative path like
    /// "dns-query". It is recomputed on every read, so a changed DohUrl takes effect at once.
    /// </summary>
    internal Uri? DohUri =>
        Uri.TryCreate(DohUrl, UriKind.Absolute, out var uri)
            ? uri
            : null;

    /// <summary>
    /// Hosts that bypass DoH and DNS driven ECH resolution. Use the exact host and port used for connecting.
    /// </summary>
    public string[] Hosts { get; set; } = [];

    /// <summary>
    /// Time budget for all DNS attempts for one encrypted DNS lookup.
    /// </summary>
    public TimeSpan DohTimeout { get; set; } = TimeSpan.FromSeconds(4);

    /// <summary>
    /// Time budget for the full encrypted DNS connect call.
    /// </summary>
    public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(10);

    /// <summary>
    /// read timeout for encrypted DNS streams.
    /// </summary>
    public TimeSpan ReadTimeout { get; set; } = TimeSpan.FromMinutes(2);

    /// <summary>
    /// Time budget for each stream write.
    /// </summary>
    public TimeSpan WriteTimeout { get; set; } = TimeSpan.FromSeconds(20);

    /// <summary>
    /// IP connection attempt budget within one connect call. Falling back to classic DNS is still possible after
    /// this timeout is exceeded, but encrypted DNS will not be considered failed just because of that timeout.
    /// </summary>
    public TimeSpan ConnectBudget { get; set; } = TimeSpan.FromSeconds(12);

    /// <summary>
    /// Minimum lifetime imposed on encrypted DNS answers when the DNS response contains a shorter TTL.
    /// </summary>
    public TimeSpan DnsCacheMinTtl { get; set; } = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Maximum lifetime imposed on encrypted DNS answers when the DNS response contains a longer TTL.
    /// </summary>
    public TimeSpan DnsCacheMaxTtl { get; set; } = TimeSpan.FromDays(1);

    /// <summary>
    /// Maximum distinct hosts kept in the process local encrypted DNS answer cache.
    /// </summary>
    public int DnsCacheCapacity { get; set; } = 1024;

    /// <summary>
    /// Consecutive ECH rejections from one host before encrypted DNS fallback is triggered.
    /// </summary>
    public int BreakerFailureThreshold { get; set; } = 5;

    /// <summary>
    /// Time an encrypted DNS fallback remains active after reaching breaker threshold for a host.
    /// </summary>
    public TimeSpan BreakerCooldown { get; set; } = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Socket handler idle time before destroying connections managed by the primary handler.
    /// </summary>
    public TimeSpan PooledConnectionIdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Maximum time a connection handler may exist before being destroying it.
    /// </summary>
    public TimeSpan PooledConnectionLifetime { get; set; } = TimeSpan.FromMinutes(2);

    /// <summary>
    /// Connection pooling limit applied for each host and port by the callers socket handler.
    /// </summary>
    public int MaxConnectionsPerServer { get; set; } = 4;

    /// <summary>
    /// Automatic response decompression methods for encrypted DNS HTTP clients.
    /// </summary>
    public DecompressionMethods AutomaticDecompression { get; set; } =
        DecompressionMethods.GZip | DecompressionMethods.Deflate;
}
