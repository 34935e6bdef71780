using BrareVan.Communication.Pipes.PubSub;

namespace ThreatProtection.Contracts
{
    /// <summary>
    /// Query message whose reply is the logs as a single string.
    /// </summary>
    public record struct GetAppLogs : IQueryRequest<string>;
}

namespace ThreatProtection.Contracts
{
    /// <summary>
    /// Query message whose reply is the service's in-memory logs as a single string.
    /// </summary>
    public record struct ThreatProtectionServiceLogsRequest : IQueryRequest<string>;
}
