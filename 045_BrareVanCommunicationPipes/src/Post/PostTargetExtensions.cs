/*
 * Single-type helpers that forward to the tuple-based IPostTarget methods with Unit as the second
 * type. A post handler is therefore stored under (TRequest, Unit), and registering, unregistering
 * and checking must all use that same pair.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Post;

public static class PostTargetExtensions
{
    public static bool TryRegister<TRequest>(this IPostTarget target,
        Func<TRequest, Task> handler)
    {
        return target.TryRegisterTuple<TRequest, Unit>(handler);
    }

    public static void Unregister<TRequest>(this IPostTarget target)
    {
        target.UnregisterTuple<TRequest, Unit>();
    }

    public static bool IsRegistered<TRequest>(this IPostTarget target)
    {
        return target.IsRegisteredTuple<TRequest, Unit>();
    }
}
