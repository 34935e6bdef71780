/*
 * Supplies the configured parts of the HTTP layer: request processor, access token initializer,
 * token service, message handler and domain rotation facade.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Initialization;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http.Configuration;

internal interface IConfigurationBuilder
{
    IHttpRequestProcessor GetHttpRequestProcessor();
    IAccessTokenInitializer GetAccessTokenInitializer();
    ITokenService GetTokenService();
    HttpMessageHandler GetHttpMessageHandler();
    IDomainRotationFacade GetDomainRotationFacade();
}
