using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Pdp;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics;

/// <summary>
/// Information about PDP activity is used for analytics, see <see cref="ICertificateAnalytics"/> for more details
/// </summary>
public sealed record PdpActivity
{
    /// <summary>
    /// Activity code
    /// </summary>
    public int Code { get; init; }

    /// <summary>
    /// Validated domain
    /// </summary>
    public required string Domain { get; init; }

    /// <summary>
    /// Validated endpoint of the domain
    /// </summary>
    public required string Endpoint { get; init; }

    /// <summary>
    /// Log level
    /// </summary>
    public required LogLevel LogLevel { get; init; }

    /// <summary>
    /// Activity message
    /// </summary>
    public required string Message { get; init; }

    /// <summary>
    /// Version of the validator
    /// </summary>
    public required string Version { get; init; }

    /// <summary>
    /// Component which initiated the activity
    /// </summary>
    public required PdpActivitySource Source { get; init; }

    /// <summary>
    /// Additional error code
    /// </summary>
    public int ErrorCode { get; init; }

    /// <summary>
    /// Previous occurences
    /// </summary>
    public int Occurrences { get; init; }

    /// <summary>
    /// Pins fingerprints
    /// </summary>
    public IReadOnlyCollection<DomainPin> Fingerprint { get; init; } = Array.Empty<DomainPin>();

    /// <summary>
    /// Certificate info
    /// </summary>
    public string[] CertificateSubjects { get; init; } = Array.Empty<string>();

    /// <summary>
    /// Payload for analytics event
    /// </summary>
    /// <returns>Payload data</returns>
    public Dictionary<string, object> ToPayload()
    {
        // Always-present fields; the optional ones below are added only when they hold something,
        // so an empty collection or zero value never appears in the payload.
        var data = new Dictionary<string, object>()
        {
            { "name", "pdp" },
            { "namespace", "lorberel-pdp" },
            { "client", (string)Source },
            { "domains", Domain },
            { "endpoint", Endpoint },
            { "code", Code },
            { "log_level", SafeToLowercaseString(LogLevel) },
            { "message", Message },
            { "version", Version },
        };

        if (Fingerprint.Count > 0)
        {
            // Flattens every pin of every domain into one array of uppercase hex strings, so the
            // domain each fingerprint belonged to is not kept.
            data["fingerprint"] = GetFingerprints(Fingerprint).ToArray();
        }

        if (CertificateSubjects.Length > 0)
        {
            data["certificate_cn"] = CertificateSubjects;
        }

        if (ErrorCode != 0)
        {
            data["error_code"] = ErrorCode;
        }

        // Zero means the activity was sent without being held back, so the key is left out rather
        // than reported as zero.
        if (Occurrences != 0)
        {
            // The key is spelled "occurence" with one r; consumers of the payload read it under
            // that exact name.
            data["occurence"] = Occurrences;
        }

        return data;
    }

    private static IEnumerable<string> GetFingerprints(IReadOnlyCollection<DomainPin> results)
    {
        return results.SelectMany(domainPin => domainPin.Fingerprints).Select(Convert.ToHexString);
    }

    /// <summary>
    /// Returns an empty string for null input or a null ToString result; log level names such as
    /// "Error" become "error".
    /// </summary>
    public static string SafeToLowercaseString(object value)
    {
        return value?.ToString()?.ToLowerInvariant() ?? string.Empty;
    }
}
