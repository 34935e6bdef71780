using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

/// <summary>
/// How well a domain has done: Value rises on success and falls on failure; Starting is its place in
/// the list it came from.
/// </summary>
internal sealed class Rank
{
    private int _value;

    private Rank(int starting) => Starting = starting;

    public int Value => _value;

    public int Starting { get; }

    public static Rank Initialize(int starting) => new(starting);

    internal void Increase() => Interlocked.Increment(ref _value);

    internal void Decrease() => Interlocked.Decrement(ref _value);
}

/// <summary>
/// An API domain the requests can go to.
/// </summary>
internal sealed class Domain(string value, Rank rank)
{
    public string Value { get; } = value;

    public Rank Rank { get; } = rank;

    public void Succeeded() => Rank.Increase();

    public void Failed() => Rank.Decrease();
}

internal readonly record struct DomainRequest(HttpRequestCommand Command);

/// <summary>
/// The domains handed out for one request.
/// </summary>
internal sealed record DomainBucket(DomainRequest Request, Domain[] Domains);

/// <summary>
/// Domains that one request has already tried.
/// </summary>
internal sealed record UsedDomainBucket(IReadOnlyCollection<Domain> Domains);

internal sealed record DomainRotationSettings(bool Enabled, IReadOnlySet<HttpStatusCode> RotateOnStatusCodes)
{
    public static readonly DomainRotationSettings Default = new(true, new HashSet<HttpStatusCode> { HttpStatusCode.BadGateway, HttpStatusCode.ServiceUnavailable, HttpStatusCode.GatewayTimeout });

    public static readonly DomainRotationSettings Disabled = new(false, new HashSet<HttpStatusCode>());

    public bool ShouldRotateOnStatusCode(HttpStatusCode? statusCode) =>
        Enabled && statusCode is { } code && RotateOnStatusCodes.Contains(code);
}
