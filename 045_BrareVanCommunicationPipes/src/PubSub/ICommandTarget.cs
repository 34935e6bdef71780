/*
 * Registers and removes command handlers by command type; the overload without a cancellation
 * token is marked obsolete as an error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.PubSub
{
    public interface ICommandTarget
    {
        [Obsolete("use overload with cancellation token", true)]
        void Add<T>(Func<T, Task> handler);

        void Add<T>(Func<T, CancellationToken, Task> handler);

        void Remove<Command>();
    }
}
