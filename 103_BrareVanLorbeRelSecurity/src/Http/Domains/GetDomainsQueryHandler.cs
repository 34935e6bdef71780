/*
 * Answers GetDomain and GetDomains queries on the in-process query bus by passing each query's
 * Subdomain to the domain rotation facade. Handlers are registered in the constructor and
 * unregistered in Dispose, so they last as long as this object.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;
using BrareVan.LorbeRel.Security.Contracts.Http.Domains;

namespace BrareVan.LorbeRel.Security.Http.Domains;

using Communication.Pipes.PubSub;
using System;
using System.Threading.Tasks;

internal class GetDomainsQueryHandler : IDisposable
{
    private readonly IDomainRotationFacade _domainRotationFacade;

    private readonly IQuery _query;

    public GetDomainsQueryHandler(IDomainRotationFacade domainRotationFacade, IQuery query)
    {
        _domainRotationFacade = domainRotationFacade;
        _query = query;

        _query.TryRegister<GetDomain, string>(GetCurrentDomain);
        _query.TryRegister<GetDomains, string[]>(GetAllDomains);
    }

    private Task<string[]> GetAllDomains(GetDomains query)
    {
        // The facade call runs synchronously; Task.FromResult only wraps its result to fit the
        // async handler signature.
        return Task.FromResult(_domainRotationFacade.GetAllDomains(query.Subdomain));
    }

    private Task<string> GetCurrentDomain(GetDomain query)
    {
        return Task.FromResult(_domainRotationFacade.GetCurrentDomain(query.Subdomain));
    }

    public void Dispose()
    {
        _query.Unregister<GetDomain, string>();
        _query.Unregister<GetDomains, string[]>();
    }
}
