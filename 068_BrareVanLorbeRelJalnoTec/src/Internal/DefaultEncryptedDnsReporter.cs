using System;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

/// <summary>
/// Default no-op implementation of <see cref="Audit.IEncryptedDnsReporter"/>.
/// </summary>
internal sealed class DefaultEncryptedDnsReporter : Audit.IEncryptedDnsReporter
{
    /// <inheritdoc />
    public void ReportPathDecision(string hostName, bool useEncryptedDns, string reason)
    {
    }

    /// <inheritdoc />
    public void ReportDohResult(string hostName, bool isSuccess, TimeSpan duration)
    {
    }

    /// <inheritdoc />
    public void ReportEchOutcome(string hostName, Audit.EncryptedDnsEchOutcome outcome)
    {
    }

    /// <inheritdoc />
    public void ReportHandshakeResult(string hostName, bool isSuccess, string? tlsVersion, string? cipherSuite, string? alpnProtocol)
    {
    }

    /// <inheritdoc />
    public void ReportFallback(string hostName, string trigger)
    {
    }

    /// <inheritdoc />
    public void ReportFallbackResult(string hostName, bool isSuccess)
    {
    }

    /// <inheritdoc />
    public void ReportInitFailed(string reason)
    {
    }

    /// <inheritdoc />
    public void ReportBreakerTripped()
    {
    }
}
