/*
 * Answers GetUrlWithTrustPass queries by delegating to the trust pass URL provider. The handler is
 * registered in the constructor, so it answers as soon as the object exists, and Dispose
 * unregisters it.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;

namespace BrareVan.LorbeRel.Security.TrustPass;

internal class GetUrlWithTrustPassQueryHandler : IDisposable
{
    private readonly IQuery _queries;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;

    public GetUrlWithTrustPassQueryHandler(IQuery queries, ITrustPassUrlProvider trustPassUrlProvider)
    {
        _queries = queries;
        _trustPassUrlProvider = trustPassUrlProvider;

        _queries.TryRegister<GetUrlWithTrustPass, Uri>(GetUrl, CancellationToken.None);
    }

    private Task<Uri> GetUrl(GetUrlWithTrustPass arg) => _trustPassUrlProvider.GetUrlWithTrustPass(arg.Url);

    public void Dispose()
    {
        _queries.Unregister<GetUrlWithTrustPass, Uri>();
    }
}
