namespace BrareVan.LorbeRel.Infrastructure.Http.JalnoTec;

/// <summary>
/// Answers whether the HTTP stack reaches a host through a system proxy.
/// </summary>
internal interface ISystemProxyDetector
{
    /// <summary>
    /// Whether the host is reached through a proxy. The answer is cached per host for a while.
    /// </summary>
    bool IsProxied(string hostName);
}
