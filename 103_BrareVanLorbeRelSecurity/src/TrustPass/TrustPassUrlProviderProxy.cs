/*
 * Implements ITrustPassUrlProvider without doing the work itself. Each request is wrapped in a
 * GetUrlWithTrustPass message and sent as a publisher query, and the Uri the responder answers
 * with is returned unchanged.
 */
using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Discovery.PubSub;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;

namespace BrareVan.LorbeRel.Security.TrustPass
{
    internal class TrustPassUrlProviderProxy : ITrustPassUrlProvider
    {
        private readonly IPublisher _publisher;

        public TrustPassUrlProviderProxy(IPublisher publisher)
        {
            _publisher = publisher;
        }

        public Task<Uri> GetUrlWithTrustPass(string initialPageUrl)
        {
            return _publisher.Query<GetUrlWithTrustPass, Uri>(new GetUrlWithTrustPass(initialPageUrl));
        }
    }
}
