/*
 * Publishes IShellEvent messages either as an awaitable Task or as a void call with nothing to
 * await; both take an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IShellEventFacade
{
    Task Publish<T>(T message, CancellationToken ct = default) where T : IShellEvent;

    void PublishAndForget<T>(T message, CancellationToken ct = default) where T : IShellEvent;
}
