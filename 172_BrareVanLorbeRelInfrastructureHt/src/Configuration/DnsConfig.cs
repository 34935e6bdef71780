using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Configuration;

/// <summary>
/// DNS resolution options of the HTTP processor.
/// </summary>
public class DnsConfig
{
    public TimeSpan Timeout { get; set; }
}
