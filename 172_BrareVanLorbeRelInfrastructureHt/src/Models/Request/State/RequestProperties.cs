/*
 * Mutable per-request metadata gathered while a request runs: DNS resolution data, durations, the
 * URL and protocol version used, and encrypted DNS flags. Its setters are internal. One instance
 * is carried unchanged through every HttpRequestState derived for a request, so values set at any
 * step stay visible in later states.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State
{
    public sealed record RequestProperties
    {
        public DnsResolveData? DnsResolveData { get; internal set; }
        public TimeSpan HttpRequestDuration { get; internal set; }
        public TimeSpan TotalProcessingDuration { get; internal set; }
        public Uri? UsedUrl { get; internal set; }
        public Version? TransferProtocol { get; internal set; }
        public bool UseEncryptedDns { get; internal set; }
        [System.Text.Json.Serialization.JsonIgnore] // per attempt only; an IPAddress does not cross the pipe
        public System.Net.IPAddress? EncryptedDnsResolvedIp { get; internal set; }
        public bool EncryptedDnsFellBack { get; internal set; }
        public bool EncryptedDnsFallbackStarted { get; internal set; }
        public bool EncryptedDnsFallbackAttempted { get; internal set; }
        /// <summary>A classic fallback was started and has not been attempted yet.</summary>
        public bool HasPendingEncryptedDnsFallback => EncryptedDnsFallbackStarted && !EncryptedDnsFallbackAttempted;
    }
}
