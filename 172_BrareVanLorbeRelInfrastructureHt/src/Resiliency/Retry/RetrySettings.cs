using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry;

/// <summary>
/// How often a failed request is tried again on the same domain, and how long the first wait is
/// (it doubles with every attempt). HttpRequestTimeout, when set, bounds each attempt.
/// </summary>
internal sealed record RetrySettings(int MaxRetries, TimeSpan Delay, TimeSpan? HttpRequestTimeout = null)
{
    public static readonly RetrySettings Default = new(2, TimeSpan.FromMilliseconds(500));

    public RetrySettings WithRetries(int times) => this with { MaxRetries = times };

    public RetrySettings WithTimeout(TimeSpan timeout) => this with { HttpRequestTimeout = timeout };
}
