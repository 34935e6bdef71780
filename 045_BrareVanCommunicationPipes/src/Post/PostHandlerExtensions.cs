/*
 * Turns a Func<T, Task> into a Func<object, Task>. If the argument is not a T, null included, the
 * returned delegate completes without calling the handler.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Post;

internal static class PostHandlerExtensions
{
    internal static Func<object, Task> AsUntyped<T>(this Func<T, Task> handler)
    {
        return async param =>
        {
            if (param is T cast)
            {
                await handler(cast).ConfigureAwait(false);
            }
        };
    }
}
