/*
 * Contract for asynchronously processing one DeepLink with a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

public interface IDeepLinkHandler
{
    Task Process(DeepLink deepLink, CancellationToken ct);
}
