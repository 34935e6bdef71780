using BrareVan.LibNudler;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Nudler;

/// <summary>
/// Keeps the API domains: the main one (the generator's Url) and every domain generated since, with
/// their ranks. A request that has tried all of them gets one newly generated domain.
/// </summary>
internal class DomainContainer(INudlerUrlGenerator generator, ILogger<DomainContainer> logger) : IDomainContainer
{
    private readonly object _lock = new();
    private List<Domain>? _domains;

    public Domains GetCurrentList()
    {
        lock (_lock)
        {
            _domains ??= [new Domain(generator.Url, Rank.Initialize(0))];
            return new Domains(_domains);
        }
    }

    public Domains GetNext(UsedDomainBucket used)
    {
        lock (_lock)
        {
            var current = GetCurrentList();
            var untried = current.Where(d => !used.Domains.Contains(d)).ToArray();
            if (untried.Length > 0)
            {
                return new Domains(untried);
            }

            try
            {
                var value = generator.GenerateNewDomain();
                if (_domains!.Any(d => d.Value == value))
                {
                    logger.LogWarning("Domain {Domain} was already used", value);
                    return new Domains([]);
                }

                var domain = new Domain(value, Rank.Initialize(_domains!.Count));
                _domains.Add(domain);
                return new Domains([domain]);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Failed to generate new domain");
                return new Domains([]);
            }
        }
    }
}
