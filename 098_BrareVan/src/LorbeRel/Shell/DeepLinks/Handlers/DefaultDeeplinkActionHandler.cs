using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

namespace BrareVan.LorbeRel.Shell.DeepLinks.Handlers;

/// <summary>
/// Does nothing and completes immediately, ignoring the link and the cancellation token.
/// </summary>
internal class DefaultDeeplinkActionHandler : IDeepLinkHandler
{
    public Task Process(DeepLink deepLink, CancellationToken _)
    {
        return Task.CompletedTask;
    }
}
