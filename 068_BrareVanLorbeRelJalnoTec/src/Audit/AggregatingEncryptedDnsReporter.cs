/*
 * Aggregates encrypted-DNS telemetry reported by concurrent callers into lock-free counters and
 * hands it out as a flat key/count dictionary. Each Report method either maps a category to a
 * bucket index and bumps that slot, or bumps a scalar field, always through Interlocked. Drain
 * swaps every counter back to zero and every sample back to null in one atomic step per field,
 * keeping only nonzero or non-null values. Because of that swap, an increment that races a drain
 * is counted either in the current snapshot or in the next one, and never lost.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace BrareVan.LorbeRel.JalnoTec.Audit
{
    public sealed class AggregatingEncryptedDnsReporter : IEncryptedDnsReporter
    {
        /// <summary>
        /// Bucket names for path decisions, in the order PathDecisionReasonIndex returns them.
        /// "other" must stay last, because Count clamps any out-of-range index to the final slot.
        /// </summary>
        private static readonly string[] _pathDecisionReasons =
        {
            "enabled",
            "fallback",
            "invalid_doh_url",
            "host_not_included",
            "custom_http_client",
            "gate_closed",
            "system_proxy",
            "other",
        };

        private static readonly string[] _fallbackTriggers =
        {
            "timeout",
            "connection_error",
            "stream_error",
            "doh_resolve_failed",
            "other",
        };

        private static readonly string[] _echOutcomes =
        {
            "not_requested",
            "configs_unavailable",
            "used",
            "retry_configs_used",
            "fallback_without_ech",
            "other",
        };

        /// <summary>
        /// These names already carry the "tls_" prefix, so Drain adds them with an empty prefix and
        /// the keys come out as "tls_1_3" and so on.
        /// </summary>
        private static readonly string[] _tlsVersions =
        {
            "tls_1_3",
            "tls_1_2",
            "tls_other",
        };

        /// <summary>
        /// Each count array is sized from its name array, so slot i always pairs with names[i] in
        /// AddBuckets.
        /// </summary>
        private readonly long[] _pathDecisionCounts = new long[_pathDecisionReasons.Length];
        private readonly long[] _fallbackTriggerCounts = new long[_fallbackTriggers.Length];
        private readonly long[] _echOutcomeCounts = new long[_echOutcomes.Length];
        private readonly long[] _tlsVersionCounts = new long[_tlsVersions.Length];

        private long _pathEncrypted;
        private long _pathClassic;
        private long _dohSuccess;
        private long _dohFailure;
        private long _dohSuccessTotalMs;
        private long _dohFailureTotalMs;
        /// <summary>
        /// Largest single DoH duration since the last drain, covering both successes and failures.
        /// It resets to 0 on drain.
        /// </summary>
        private long _dohMaxMs;
        private long _handshakeSuccess;
        private long _handshakeFailure;
        private long _fallbackResultSuccess;
        private long _fallbackResultFailure;
        private long _initFailed;
        private long _breakerTripped;
        /// <summary>
        /// A last-writer-wins sample rather than a count; Drain reports whichever value was written
        /// most recently.
        /// </summary>
        private string? _cipherSuite;
        private string? _initFailedReason;

        /// <summary>
        /// Snapshot-and-reset the accumulated counts. Returns null when nothing was recorded since
        /// the previous drain, so quiet periods contribute no metadata.
        /// </summary>
        public IReadOnlyDictionary<string, object>? Drain()
        {
            var drained = new Dictionary<string, object>();
            AddBuckets(drained, "path_decision_", _pathDecisionReasons, _pathDecisionCounts);
            AddBuckets(drained, "fallback_trigger_", _fallbackTriggers, _fallbackTriggerCounts);
            AddBuckets(drained, "ech_", _echOutcomes, _echOutcomeCounts);
            // The empty prefix is used because the TLS names already carry "tls_".
            AddBuckets(drained, string.Empty, _tlsVersions, _tlsVersionCounts);
            AddNonZero(drained, "path_encrypted", ref _pathEncrypted);
            AddNonZero(drained, "path_classic", ref _pathClassic);
            AddNonZero(drained, "doh_success", ref _dohSuccess);
            AddNonZero(drained, "doh_failure", ref _dohFailure);
            AddNonZero(drained, "doh_success_total_ms", ref _dohSuccessTotalMs);
            AddNonZero(drained, "doh_failure_total_ms", ref _dohFailureTotalMs);
            AddNonZero(drained, "doh_max_ms", ref _dohMaxMs);
            AddNonZero(drained, "handshake_success", ref _handshakeSuccess);
            AddNonZero(drained, "handshake_failure", ref _handshakeFailure);
            AddNonZero(drained, "fallback_result_success", ref _fallbackResultSuccess);
            AddNonZero(drained, "fallback_result_failure", ref _fallbackResultFailure);
            AddNonZero(drained, "init_failed", ref _initFailed);
            AddNonZero(drained, "breaker_tripped", ref _breakerTripped);
            AddSample(drained, "cipher_suite", ref _cipherSuite);
            AddSample(drained, "init_failed_reason", ref _initFailedReason);
            // A period with no reports leaves every field zero or null, so the dictionary stays
            // empty and the caller gets null rather than an empty map.
            return drained.Count == 0 ? null : drained;
        }

        public void ReportPathDecision(string hostName, bool useEncryptedDns, string reason)
        {
            // A known reason such as "gate_closed" maps to 5. Any other string maps to 99, which
            // Count clamps to 7, the "other" slot.
            Count(_pathDecisionCounts, PathDecisionReasonIndex(reason));
            if (useEncryptedDns)
            {
                Interlocked.Increment(ref _pathEncrypted);
            }
            else
            {
                Interlocked.Increment(ref _pathClassic);
            }
        }

        public void ReportDohResult(string hostName, bool isSuccess, TimeSpan duration)
        {
            // The cast truncates the fractional part, so 12.7 ms is stored as 12. A negative
            // duration becomes 0 and so can never shrink the totals.
            var milliseconds = Math.Max(0, (long)duration.TotalMilliseconds);
            if (isSuccess)
            {
                Interlocked.Increment(ref _dohSuccess);
                Interlocked.Add(ref _dohSuccessTotalMs, milliseconds);
            }
            else
            {
                Interlocked.Increment(ref _dohFailure);
                Interlocked.Add(ref _dohFailureTotalMs, milliseconds);
            }

            // The maximum is raised after the totals, over both outcomes alike.
            RaiseMax(ref _dohMaxMs, milliseconds);
        }

        public void ReportEchOutcome(string hostName, EncryptedDnsEchOutcome outcome)
        {
            Count(_echOutcomeCounts, EchOutcomeIndex(outcome));
        }

        public void ReportHandshakeResult(string hostName, bool isSuccess, string tlsVersion, string cipherSuite, string alpnProtocol)
        {
            if (isSuccess)
            {
                Interlocked.Increment(ref _handshakeSuccess);
            }
            else
            {
                Interlocked.Increment(ref _handshakeFailure);
            }

            // A null or empty version is skipped entirely, while an unrecognized non-empty version
            // counts as tls_other.
            if (!string.IsNullOrEmpty(tlsVersion))
            {
                Count(_tlsVersionCounts, TlsVersionIndex(tlsVersion));
            }

            if (!string.IsNullOrEmpty(cipherSuite))
            {
                Volatile.Write(ref _cipherSuite, cipherSuite);
            }
        }

        public void ReportFallback(string hostName, string trigger)
        {
            Count(_fallbackTriggerCounts, FallbackTriggerIndex(trigger));
        }

        public void ReportFallbackResult(string hostName, bool isSuccess)
        {
            if (isSuccess)
            {
                Interlocked.Increment(ref _fallbackResultSuccess);
            }
            else
            {
                Interlocked.Increment(ref _fallbackResultFailure);
            }
        }

        public void ReportInitFailed(string reason)
        {
            Interlocked.Increment(ref _initFailed);
            // A later failure overwrites the earlier reason. A null reason clears the sample, so
            // Drain omits the key.
            Volatile.Write(ref _initFailedReason, reason);
        }

        public void ReportBreakerTripped()
        {
            Interlocked.Increment(ref _breakerTripped);
        }

        // Snapshot-and-reset each categorical counter's own buckets (drain, not accumulate).
        private static void AddBuckets(Dictionary<string, object> drained, string keyPrefix, string[] names, long[] counts)
        {
            for (var i = 0; i < names.Length; i++)
            {
                // Exchange reads and zeroes the slot in one step, so an increment landing between
                // a separate read and reset can't be dropped.
                var count = Interlocked.Exchange(ref counts[i], 0);
                if (count != 0)
                {
                    drained[keyPrefix + names[i]] = count;
                }
            }
        }

        // Unknown or future values fold into the reserved non-PII "other" bucket instead of
        // dropping the reason or attempting to represent the raw enum ordinal.
        private static void Count(long[] counts, int code)
        {
            // An index of 99 against an 8-slot array becomes min(99, 7) = 7, the "other" bucket.
            // Valid indices pass through unchanged.
            Interlocked.Increment(ref counts[Math.Min(code, counts.Length - 1)]);
        }

        private static void AddNonZero(Dictionary<string, object> drained, string key, ref long counter)
        {
            var count = Interlocked.Exchange(ref counter, 0);
            if (count != 0)
            {
                drained[key] = count;
            }
        }

        private static void AddSample(Dictionary<string, object> drained, string key, ref string? sample)
        {
            // Swapping in null both takes the sample and marks it as consumed, so the same value
            // is not reported twice.
            var value = Interlocked.Exchange(ref sample, null);
            if (value != null)
            {
                drained[key] = value;
            }
        }

        [ExcludeFromCodeCoverage] // CAS race retry: the re-read exits it, so the backedge is never taken deterministically
        private static void RaiseMax(ref long target, long value)
        {
            // This compare-and-swap loop only ever raises the value. For example, with target 40
            // and value 55, the swap succeeds and the method returns.
            var current = Volatile.Read(ref target);
            while (value > current)
            {
                // CompareExchange returns what was actually in target. If another thread had
                // already stored 70, witnessed is 70, the loop condition 55 > 70 fails, and 70 is
                // kept.
                var witnessed = Interlocked.CompareExchange(ref target, value, current);
                if (witnessed == current)
                {
                    return;
                }

                // The swap is retried against the freshly seen value. After Drain resets the field
                // to 0, a pending larger value still gets written.
                current = witnessed;
            }
        }

        // An unlisted reason folds into "other" without revealing the raw string.
        private static int PathDecisionReasonIndex(string? reason)
        {
            // These return values must match the positions in _pathDecisionReasons. The 99 is
            // deliberately beyond every array's length so that Count routes it to "other".
            switch (reason)
            {
                case "enabled": return 0;
                case "fallback": return 1;
                case "invalid_doh_url": return 2;
                case "host_not_included": return 3;
                case "custom_http_client": return 4;
                case "gate_closed": return 5;
                case "system_proxy": return 6;
                default: return 99;
            }
        }

        private static int FallbackTriggerIndex(string? trigger)
        {
            switch (trigger)
            {
                case "timeout": return 0;
                case "connection_error": return 1;
                case "stream_error": return 2;
                case "doh_resolve_failed": return 3;
                default: return 99;
            }
        }

        private static int EchOutcomeIndex(EncryptedDnsEchOutcome outcome)
        {
            // Each enum member is mapped explicitly instead of using its ordinal, so any value
            // cast from an undefined integer lands in "other".
            switch (outcome)
            {
                case EncryptedDnsEchOutcome.NotRequested: return 0;
                case EncryptedDnsEchOutcome.ConfigsUnavailable: return 1;
                case EncryptedDnsEchOutcome.Used: return 2;
                case EncryptedDnsEchOutcome.RetryConfigsUsed: return 3;
                case EncryptedDnsEchOutcome.FallbackWithoutEch: return 4;
                default: return 99;
            }
        }

        private static int TlsVersionIndex(string? tlsVersion)
        {
            switch (tlsVersion)
            {
                // Both the underscore and the dotted spellings count as the same version.
                case "TLSv1_3":
                case "TLSv1.3":
                    return 0;
                case "TLSv1_2":
                case "TLSv1.2":
                    return 1;
                default:
                    return 99;
            }
        }
    }
}
