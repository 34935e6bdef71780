/*
 * Callback signature for work run with an exclusive pipe and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.Server;

namespace BrareVan.Communication.Pipes
{
    public delegate Task UseExclusive(PipeStreamExclusive pipe, CancellationToken token);
}
