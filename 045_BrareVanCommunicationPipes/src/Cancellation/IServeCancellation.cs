/*
 * Contract for registering a request so it can be cancelled: Add returns a serving token and a
 * disposable for the registration.
 */
using System;
using System.Threading;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes.Cancellation
{
    public interface IServeCancellation
    {
        IDisposable Add(IpcRequest request, CancellationToken sourceToken, out CancellationToken serveCancelToken);
    }

}
