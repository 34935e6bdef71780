using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency;

/// <summary>
/// A failed request and the number of attempts that have failed so far.
/// </summary>
internal sealed record RetryContext(HttpRequestCommand Request, int Attempt);
