/*
 * Registers and removes query handlers keyed by request and result types; only the overload taking
 * a cancellation token compiles, since the other is an obsolete error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.PubSub
{
    public interface IQueryTarget
    {
        [Obsolete("use overload with cancellation token", true)]
        void Add<T, R>(Func<T, Task<R>> handler) where T : IQueryRequest<R>;

        void Add<T, R>(Func<T, CancellationToken, Task<R>> handler);

        void Remove<T, R>();
    }
}
