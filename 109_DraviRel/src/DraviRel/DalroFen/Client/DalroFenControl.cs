/*
 * Controls the lifecycle of the DalroFen service wrapper. SetStartupConfig must run first to store
 * the validated address and config. StartAsync then starts the event loop, the manager service and
 * the transfer entities in that order, and marks the instance started only if all of them succeed.
 * StopAsync tears them down, and NetworkRefreshAsync forwards to the service only while the
 * instance is started.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using DraviRel.DalroFen.Client.Common;
using DraviRel.DalroFen.Client.Core.Logging;
using DraviRel.DalroFen.Client.Entities;
using DraviRel.DalroFen.Client.DalroFenWrap;
using BrareVan.DalroFen.Utilities;

namespace DraviRel.DalroFen.Client
{
    internal class DalroFenControl : IDalroFenManagerClient
    {
        private readonly IDalroFenLogging _log;
        private readonly IDalroFenManagerService _dropService;
        private readonly ITransfersEntitiesEx _transfersEntities;
        private readonly TransferEventNotifier _eventNotifier;
        private readonly IEventHandlerLoop _eventHandler;

        /// <summary>
        /// Both fields stay null until SetStartupConfig runs, and StartAsync refuses to start
        /// without them.
        /// </summary>
        private string? _meshUserIP;
        private DalroFenConfigJson? _config;

        public bool IsStarted { get; private set; }
        public TransferEventNotifier EventNotifier => _eventNotifier;

        #region Public-interface

        public DalroFenControl(
            IDalroFenLogging log,
            IDalroFenManagerService managerService,
            ITransfersEntitiesEx transfersEntities,
            TransferEventNotifier eventNotifier,
            IEventHandlerLoop eventHandler)
        {
            _log = log;
            _dropService = managerService;
            _transfersEntities = transfersEntities;
            _eventNotifier = eventNotifier;
            _eventHandler = eventHandler;
        }

        /// <inheritdoc />
        public void SetStartupConfig(string ipAddress, DalroFenConfigJson config)
        {
            // If Validate throws, neither field is updated.
            config.Validate();
            _meshUserIP = ipAddress;
            _config = config;
        }

        /// <inheritdoc />
        public async Task<DalrofenResult> StartAsync()
        {
            // A call made after a successful start returns success and restarts nothing.
            if (IsStarted)
                return DalrofenResult.ResOk;

            try
            {
                // A missing config throws here and is caught below, so the caller gets ResError
                // rather than an exception.
                var ipAddress = _meshUserIP ?? throw new NotSupportedException("first call SetStartupConfig()");
                var configCopy = _config ?? throw new NotSupportedException("first call SetStartupConfig()");

                _eventHandler.Start();

                var startResult = await _dropService.StartAsync(ipAddress, configCopy);
                // On a failed service start, IsStarted stays false, so a later call runs this
                // whole sequence again.
                if (startResult != DalrofenResult.ResOk)
                {
                    _log.Log(LogLevel.Error, () => $"DalroFen.Start({ipAddress}) failed.");
                    return startResult;
                }

                await _transfersEntities.Start();
                // Set only after the entities start; an exception from that start reaches the
                // catch with IsStarted still false.
                IsStarted = true;

                return startResult;
            }
            catch (Exception ex)
            {
                _log.Log(LogLevel.Error, () => $"Error starting {nameof(DalroFen)}. Ex: {ex}. Message: {ex.Message}.");
                return DalrofenResult.ResError;
            }
        }

        /// <inheritdoc />
        public async Task<bool> StopAsync()
        {
            // Cleared first, so NetworkRefreshAsync returns ResInstanceStop from here on.
            IsStarted = false;

            var isStopped = await _dropService.StopAsync();

            _eventHandler.Stop();

            var isDisposed = _dropService.Dispose();

            await _transfersEntities.Stop();

            _log.Log(LogLevel.Information, () => $"Stop() -> (stopped: {isStopped}, disposed: {isDisposed}).");
            // The stop and dispose results are only logged; the method returns true regardless.
            return true;
        }

        public Task<DalrofenResult> NetworkRefreshAsync()
        {
            // When the instance is not started, this returns a completed ResInstanceStop without
            // touching the service.
            return
                IsStarted
                    ? _dropService.NetworkRefreshAsync()
                    : Task.FromResult(DalrofenResult.ResInstanceStop);
        }

        #endregion Public-interface
    }
}
