using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Mappers;

namespace BrareVan.LorbeRel.Shell.Dispatchers;

/// <summary>
/// Lets modules that know only the shell abstractions publish shell events: each is mapped to the
/// app message the shell handles (ShowShell, CloseTray, FocusApp) and published on the event bus.
/// </summary>
internal sealed class ShellEventFacade(IEventFacade eventFacade, ILogger<ShellEventFacade> logger) : IShellEventFacade
{
    public Task Publish<T>(T message, CancellationToken ct = default) where T : IShellEvent =>
        eventFacade.Publish(ShellEventMapper.Map(message), ct);

    public void PublishAndForget<T>(T message, CancellationToken ct = default) where T : IShellEvent =>
        Publish(message, ct).SafeIgnore(logger);
}
