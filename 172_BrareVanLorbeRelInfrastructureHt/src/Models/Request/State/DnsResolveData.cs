using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

/// <summary>
/// Represents the result of a DNS resolution operation.
/// </summary>
/// <remarks><see cref="DnsResolveData"/> struct contains the resolution time and success status of the DNS resolution operation.</remarks>
public readonly struct DnsResolveData
{
    /// <summary>
    /// Gets the time taken to resolve the DNS query.
    /// </summary>
    /// <value>A <see cref="TimeSpan"/> indicating how long the DNS resolution took.</value>
    public TimeSpan ResolveTime { get; }
    
    /// <summary>
    /// Gets a value indicating whether the DNS resolution succeeded.
    /// </summary>
    /// <value><c>true</c> if the DNS resolution was successful; otherwise, <c>false</c>.</value>
    public bool IsSuccess { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DnsResolveData"/> struct.
    /// </summary>
    /// <param name="resolveTime">The time taken to resolve the DNS query.</param>
    /// <param name="isSuccess">Indicates whether the DNS resolution succeeded.</param>
    public DnsResolveData(TimeSpan resolveTime, bool isSuccess)
    {
        // Being a readonly struct, the value is copied on assignment and cannot be changed after
        // construction; default(DnsResolveData) has zero time and IsSuccess false.
        ResolveTime = resolveTime;
        // IsSuccess is stored independently of ResolveTime, so a failed lookup can still report
        // the time it took.
        IsSuccess = isSuccess;
    }
}
