/*
 * Keeps one linked cancellation source per in-flight request Id and cancels it when a "cancel"
 * message arrives carrying that Id. Add runs when a request starts being served. It links a new
 * source to the caller's token, stores it in a concurrent map, and returns both the linked token
 * and a disposable whose callback removes the map entry. Serve handles only requests that IsFit
 * accepts. It looks the Id up and tries to cancel that source. It answers Ok in every case, but
 * logs a warning if the Id is missing or the cancellation registration threw.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.Cancellation
{
    internal sealed class CancelTarget :
        IServeRequest<IpcRequest, IpcResponse>,
        IServeCancellation
    {
        /// <summary>
        /// Keyed by request Id and shared by Add, the removal callback and Serve, which can run on
        /// different threads.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, CancellationTokenSource> _cancellations;
        private readonly ILogger<CancelTarget> _logger;

        public CancelTarget(ILogger<CancelTarget> logger)
        {
            _cancellations = new ConcurrentDictionary<Guid, CancellationTokenSource>();
            _logger = logger;
        }

        public IDisposable Add(IpcRequest request, CancellationToken sourceToken, out CancellationToken serveCancelToken)
        {
            var source = CancellationTokenSource.CreateLinkedTokenSource(sourceToken);
            PipeTrace.Log.CancelTargetAdding(request.Id);

            // TryAdd leaves any existing entry for the same Id in place, so a cancel request
            // reaches only the source registered first under that Id.
            _ = _cancellations.TryAdd(key: request.Id, value: source);
            serveCancelToken = source.Token;
            return source.BeforeDispose(() =>
            {
                _ = _cancellations.TryRemove(key: request.Id, out _);
            });
        }

        public bool IsFit(IpcRequest request)
        {
            return request.MessageType == "cancel";
        }

        public Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken ct)
        {
            PipeTrace.Log.CancelTargetServeStart(request.Id);

            if (_cancellations.TryGetValue(request.Id, out var source))
            {
                PipeTrace.Log.CancelTargetCanceling(request.Id);
                // Value can be already gone, it's okay.
                if (source.TryCancel() == CancelResult.DirtyRegistration)
                {
                    _logger.LogWarning("Request of id `{RequestID}` cancelled dirty, cancellation registration threw", request.Id);
                }
            }
            else
            {
                PipeTrace.Log.CancelTargetCancelMiss(request.Id);
                _logger.LogWarning("Request of id `{RequestID}` is missing cancellation source, operation already finished?", request.Id);
            }

            PipeTrace.Log.CancelTargetServeStop(request.Id);
            return Task.FromResult(IpcResponse.Ok());
        }
    }
}
