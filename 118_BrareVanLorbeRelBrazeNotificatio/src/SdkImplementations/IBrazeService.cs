/*
 * Asynchronous SDK session contract. Initialize takes an external user id, while Terminate and
 * Unsubscribe take only a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

internal interface IBrazeService
{
    Task Initialize(string externalUserId, CancellationToken token);

    Task Terminate(CancellationToken token);

    Task Unsubscribe(CancellationToken token);
}
