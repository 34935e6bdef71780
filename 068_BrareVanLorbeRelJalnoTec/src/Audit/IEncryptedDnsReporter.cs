using System;

namespace BrareVan.LorbeRel.JalnoTec.Audit
{
    /// <summary>
    /// ECH outcome of a resolution attempt. NotRequested represents a call site that sets no
    /// echConfig, so ECH is disabled by caller choice; ConfigsUnavailable represents callers that
    /// requested ECH but cannot fetch or parse config lists; Used represents successful initial
    /// ECH status.
    /// </summary>
    public enum EncryptedDnsEchOutcome
    {
        /// <summary>
        /// The numeric order does not decide the buckets; EchOutcomeIndex maps each member
        /// explicitly, so a new member falls into "other" until it is mapped there.
        /// </summary>
        NotRequested,
        ConfigsUnavailable,
        Used,
        RetryConfigsUsed,
        FallbackWithoutEch,
    }

    /// <summary>
    /// Counting hooks the encrypted-DNS runtime pushes performance facts through. Implementations
    /// are expected to be lock-free (Interlocked) because hooks are invoked from concurrent
    /// connection attempts; hooks must never call back into connection logic.
    /// </summary>
    public interface IEncryptedDnsReporter
    {
        /// <summary>Routing decision for a host, with its reason category.</summary>
        void ReportPathDecision(string hostName, bool useEncryptedDns, string reason);

        /// <summary>An individual DoH resolution attempt and its duration.</summary>
        void ReportDohResult(string hostName, bool isSuccess, TimeSpan duration);

        /// <summary>A resolution attempt's ECH outcome.</summary>
        void ReportEchOutcome(string hostName, EncryptedDnsEchOutcome outcome);

        /// <summary>Handshake result with the negotiated session details.</summary>
        void ReportHandshakeResult(string hostName, bool isSuccess, string tlsVersion, string cipherSuite, string alpnProtocol);

        /// <summary>Activation of the system fallback, with its trigger category.</summary>
        void ReportFallback(string hostName, string trigger);

        /// <summary>Outcome of a system fallback already recorded by <see cref="ReportFallback"/>.</summary>
        void ReportFallbackResult(string hostName, bool isSuccess);

        /// <summary>The encrypted-DNS subsystem could not be initialized.</summary>
        void ReportInitFailed(string reason);

        /// <summary>The transport circuit breaker tripped.</summary>
        void ReportBreakerTripped();
    }
}
