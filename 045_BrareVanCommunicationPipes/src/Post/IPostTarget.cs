/*
 * Registry of post handlers keyed by a request and result type pair, supporting try-register,
 * unregister and a registration check.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes.Post
{
    public interface IPostTarget
    {
        bool TryRegisterTuple<TRequest, TResult>(
            Func<TRequest, Task> handler);

        void UnregisterTuple<TRequest, TResult>();

        bool IsRegisteredTuple<TRequest, TResult>();
    }
}
