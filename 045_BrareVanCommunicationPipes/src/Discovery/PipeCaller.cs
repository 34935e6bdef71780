/*
 * Finds pipe servers that host a given interface and calls it through client proxies.
 * FirstSupporting asks the server info cache about every observed pipe name and yields the first
 * name the cache confirms. PipeCaller uses it to get one proxy, or probes all pipes to get every
 * proxy, and then runs the caller's delegate on them. Exceptions thrown while invoking are logged
 * and swallowed, so callers see either no effect or a default result instead of an exception. The
 * lookup, client pool and cache are injected.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Info;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Discovery
{
    internal static class PipeLookupExtensions
    {
        /// <summary>
        /// Awaits the probe tasks in the order of the array that Interleaved returns and stops at
        /// the first one that yields a name, leaving the remaining tasks unawaited. The result is
        /// null when no pipe supports the type or no pipes are observed.
        /// </summary>
        internal static async Task<PipePublicName?> FirstSupporting(
            this IPipeLookup pipeLookup,
            IServerInfoDataCache cache,
            string typeSetName,
            TypeInformation type,
            CancellationToken ct)
        {
            Task<PipePublicName?>[] pipeProbeTasks = pipeLookup
                .GetPipeNamesObserved()
                .AsTasks(async (pipeName, ct2) => await cache.Contains(typeSetName, type, pipeName, ct2).ConfigureAwait(false) ? (PipePublicName?)pipeName : null, ct)
                .Interleaved(ct);

            foreach (Task<PipePublicName?> task in pipeProbeTasks)
            {
                PipePublicName? pipeName = await task.ConfigureAwait(false);

                if (pipeName != null)
                {
                    return pipeName;
                }
            }

            return null;
        }
    }

    [Obsolete("use Events, Commands or Queries instead.")]
    public sealed class PipeCaller<T> : IPipeCaller<T>
        where T : class
    {
        private readonly IPipeLookup _lookup;
        private readonly IClientStreamPool _clientPool;
        private readonly IServerInfoDataCache _cache;
        private readonly ILogger<PipeCaller<T>> _logger;

        public PipeCaller(IPipeLookup lookup, IClientStreamPool clientPool, IServerInfoDataCache cache, ILogger<PipeCaller<T>> logger)
        {
            _lookup = lookup;
            _clientPool = clientPool;
            _cache = cache;
            _logger = logger;
        }

        /// <summary>
        /// Probes with no cancellation token and returns true only when some observed pipe supports
        /// T.
        /// </summary>
        public async Task<bool> IsActive()
        {
            T? implementation = await GetSingleImplementation(CancellationToken.None).ConfigureAwait(false);
            return implementation != null;
        }

        /// <summary>
        /// Calls every supporting pipe concurrently. Each call goes through InvokeAndLog, which
        /// catches its own exceptions, so one failing server neither stops the others nor faults
        /// the awaited WhenAll. With no supporting pipe, a warning is logged and nothing is
        /// invoked.
        /// </summary>
        public async Task InvokeAll(Func<T, Task> invoke, CancellationToken token)
        {
            T[] implementations = await GetAllImplementations(token).ConfigureAwait(false);

            if (implementations.Length == 0)
            {
                LogWarningNoPipesForType();
                return;
            }

            await Task
                .WhenAll(implementations.SelectAs(client => InvokeAndLog(client, invoke, _logger)))
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Uses only the first supporting pipe. A missing pipe produces a warning, and an exception
        /// from the call is logged, not rethrown.
        /// </summary>
        public async Task InvokeFirst(Func<T, Task> invoke, CancellationToken token)
        {
            T? implementation = await GetSingleImplementation(token).ConfigureAwait(false);

            if (implementation == null)
            {
                LogWarningNoPipesForType();
                return;
            }

            try
            {
                await invoke(implementation).ConfigureAwait(false);
            }
            catch (PipeException pe)
            {
                _logger.LogError("Error invoking '{TypeName}' on {ForeignInfo}, '{ExceptionType}': {ErrorMessage}", typeof(T).GetReadableName(), pe.ForeignInfo, pe.GetType().GetReadableName(), pe.Message);
            }
            catch (Exception ex)
            {
                _logger.LogError("Error invoking '{TypeName}', '{ExceptionType}': {ErrorMessage}", typeof(T).GetReadableName(), ex.GetType().GetReadableName(), ex.Message);
            }
        }

        /// <summary>
        /// Returns defaultResult both when no pipe supports T and when the call throws, so a caller
        /// cannot tell these cases apart from a real result equal to the default.
        /// </summary>
        public async Task<TResult> InvokeFirstOrDefault<TResult>(Func<T, Task<TResult>> invoke, TResult defaultResult, CancellationToken token)
        {
            T? implementation = await GetSingleImplementation(token).ConfigureAwait(false);

            if (implementation == null)
            {
                LogWarningNoPipesForType();
                return defaultResult;
            }

            try
            {
                return await invoke(implementation).ConfigureAwait(false);
            }
            catch (PipeException pe)
            {
                _logger.LogError("Error invoking '{TypeName}' on {ForeignInfo}, '{ExceptionType}': {ErrorMessage}", typeof(T).GetReadableName(), pe.ForeignInfo, pe.GetType().GetReadableName(), pe.Message);
                return defaultResult;
            }
            catch (Exception ex)
            {
                _logger.LogError("Error invoking '{TypeName}', '{ExceptionType}': {ErrorMessage}", typeof(T).GetReadableName(), ex.GetType().GetReadableName(), ex.Message);
                return defaultResult;
            }
        }

        private async Task<T?> GetSingleImplementation(CancellationToken ct)
        {
            TypeInformation type = TypeInformation.FromType(typeof(T));

            // The type-set name "call" is the same one GetAllImplementations uses, so both paths
            // agree on which pipes support T.
            PipePublicName? supportedServerPipeName = await _lookup.FirstSupporting(_cache, "call", type, ct).ConfigureAwait(false);

            // Dont return proxy if not found
            return supportedServerPipeName == null ? null : _clientPool.GetClient<T>(supportedServerPipeName.Value, ct);
        }

        /// <summary>
        /// Unlike GetSingleImplementation, this awaits the probes in pipe-name order and takes a
        /// proxy from every supporting pipe; an empty array means none matched.
        /// </summary>
        private async Task<T[]> GetAllImplementations(CancellationToken ct)
        {
            var implementations = new List<T>();
            var type = TypeInformation.FromType(typeof(T));

            Task<T?>[] tasks = _lookup
                .GetPipeNamesObserved()
                .AsTasks(
                    async (pipeName, i) => await _cache.Contains("call", type, pipeName, i).ConfigureAwait(false) ? _clientPool.GetClient<T>(pipeName, i) : null
                , ct);

            foreach (Task<T?> task in tasks)
            {
                T? impl = await task.ConfigureAwait(false);

                if (impl != null)
                {
                    implementations.Add(impl);
                }
            }

            return implementations.ToArray();
        }

        private void LogWarningNoPipesForType()
        {
            // Logs the base names of all observed pipes, so the warning shows where T could have
            // been hosted.
            _logger.LogWarning("None of the observed pipes implement type {TypeName}. Make sure you host it on any of pipes active: {@PipePublicNameList}",
                typeof(T).GetReadableName(), _lookup.GetPipeNamesObserved().SelectAs(p => p.BaseName));
        }

        internal static async Task InvokeAndLog(T client, Func<T, Task> invoke, ILogger logger)
        {
            try
            {
                await invoke(client).ConfigureAwait(false);
            }
            catch (PipeException pe)
            {
                logger.LogError("Error invoking '{TypeName}' on {ForeignInfo}, '{ExceptionType}': {ErrorMessage}", typeof(T).GetReadableName(), pe.ForeignInfo, pe.GetType().GetReadableName(), pe.Message);
            }
            catch (Exception ex)
            {
                logger.LogError("Error invoking '{TypeName}', '{ExceptionType}': {ErrorMessage}", typeof(T).GetReadableName(), ex.GetType().GetReadableName(), ex.Message);
            }
        }
    }
}
