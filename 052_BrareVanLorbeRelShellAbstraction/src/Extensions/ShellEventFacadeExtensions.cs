using BrareVan.LorbeRel.Shell.Abstractions.Messages;

namespace BrareVan.LorbeRel.Shell.Abstractions.Extensions;

/// <summary> Extension methods for publishing events that are specific to the <see cref="IShellEventFacade"/> </summary>
public static class ShellEventFacadeExtensions
{
    /// <summary> Sends a <see cref="ShowShell"/> message to all message listeners. </summary>
    /// <param name="shellEventFacade"> Shell event facade responsible for handling messages. </param>
    /// <param name="ct"> A <see cref="CancellationToken"/> for async cancellation. </param>
    public static Task ShowShell(this IShellEventFacade shellEventFacade, CancellationToken ct = default)
    {
        // A new ShowShell instance is created for every call; the returned task is the one Publish
        // produces.
        return shellEventFacade.Publish(new ShowShell(), ct);
    }

    /// <summary> Sends a <see cref="CloseTray"/> message to all message listeners. </summary>
    /// <param name="shellEventFacade"> Shell event facade responsible for handling messages. </param>
    /// <param name="ct"> A <see cref="CancellationToken"/> for async cancellation. </param>
    public static Task CloseTray(this IShellEventFacade shellEventFacade, CancellationToken ct = default)
    {
        // Cancellation is passed on to Publish, so how a cancelled token behaves depends on the
        // facade.
        return shellEventFacade.Publish(new CloseTray(), ct);
    }

    /// <summary> Sends a <see cref="FocusApp"/> message to all message listeners. </summary>
    /// <param name="shellEventFacade"> Shell event facade responsible for handling messages. </param>
    /// <param name="ct"> A <see cref="CancellationToken"/> for async cancellation. </param>
    public static Task FocusApp(this IShellEventFacade shellEventFacade, CancellationToken ct = default)
    {
        // Because the token defaults to none, callers that omit it cannot cancel the publish.
        return shellEventFacade.Publish(new FocusApp(), ct);
    }
}
