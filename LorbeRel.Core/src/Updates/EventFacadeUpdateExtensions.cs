using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Updates;

public static class EventFacadeUpdateExtensions
{
    private static readonly System.Reflection.MethodInfo PublishMethod = typeof(IEventFacade).GetMethod(
        nameof(IEventFacade.Publish), 1, [Type.MakeGenericMethodParameter(0), typeof(CancellationToken)])!;

    /// <summary>
    /// Publishes a new instance of <paramref name="messageType"/> (built with its parameterless constructor) as that type.
    /// </summary>
    public static Task PublishByType(this IEventFacade eventFacade, Type messageType, CancellationToken ct = default) =>
        (Task)PublishMethod.MakeGenericMethod(messageType).Invoke(eventFacade, [Activator.CreateInstance(messageType), ct])!;
}
