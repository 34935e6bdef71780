/*
 * Holds a fixed snapshot of domains sorted by priority. Higher Rank.Value comes first, and ties
 * are broken by ascending Rank.Starting.
 */
using System.Collections;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

internal sealed class Domains : IEnumerable<Domain>
{
    private readonly Domain[] _domains;

    public int Length => _domains.Length;

    /// <summary>
    /// The two sequences are concatenated and then sorted, so their entries interleave by rank and
    /// duplicates are kept.
    /// </summary>
    public Domains(IEnumerable<Domain> domains1, IEnumerable<Domain> domains2)
        : this(domains1.Concat(domains2))
    {
    }

    public Domains(IEnumerable<Domain> domains)
    {
        _domains = domains
            .OrderByDescending(d => d.Rank.Value)
            .ThenBy(d => d.Rank.Starting)
            .ToArray();
    }

    public IEnumerator<Domain> GetEnumerator() => _domains.AsReadOnly().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
