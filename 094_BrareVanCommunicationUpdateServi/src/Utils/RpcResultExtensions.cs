/*
 * Wraps already-built RpcResult values in completed tasks, so that methods which must return a
 * Task can return results produced synchronously.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Utils
{
    public static class RpcResultExtensions
    {
        public static Task<RpcResult> AsTask(this RpcResult rpcResult)
        {
            return Task.FromResult(rpcResult);
        }

        public static Task<RpcResult<T>> AsTask<T>(this RpcResult<T> rpcResult)
            where T : JsonMessage
        {
            return Task.FromResult(rpcResult);
        }
    }
}
