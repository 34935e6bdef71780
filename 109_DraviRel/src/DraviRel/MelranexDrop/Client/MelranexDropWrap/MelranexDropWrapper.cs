/*
 * Puts the native drop library behind an asynchronous service interface and turns its exceptions
 * into NorddropResult codes, booleans, Guid.Empty or empty arrays, so no error reaches the caller
 * as an exception. Most operations are queued on the AsyncDispatcher, and each one returns its
 * "stopped" value while no native instance exists. StartAsync must come first: it starts the
 * dispatcher and creates the native instance, passing this object to the factory twice. That lets
 * native events come back out through OnEvent and native log lines go to the injected logging.
 * StopAsync stops the dispatcher and the instance but keeps it, and Dispose releases it.
 */
using Microsoft.Extensions.Logging;
using DraviRel.MelranexDrop.Client.Core.Logging;
using DraviRel.MelranexDrop.Client.Core.MelranexDropEvents;
using DraviRel.MelranexDrop.Client.Utilities;
using BrareVan.MelranexDrop.Utilities;
using System;
using System.Linq;
using System.Threading.Tasks;
using MelranexDropCore = uniffi.dalrofen.MelranexDrop;
using Transfer = uniffi.dalrofen.TransferDescriptor;

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
{
    #nullable enable

    /// <summary>
    /// Besides the service interface, it implements the native event-callback and logger interfaces
    /// so the native instance can call back into it.
    /// </summary>
    internal class MelranexDropWrapper : IMelranexDropManagerService, uniffi.dalrofen.EventCallback,
        uniffi.dalrofen.Logger
    {
        /// <summary>
        /// Queue for all native calls except Stop and Dispose; its own errors and debug messages
        /// are passed on through OnLog.
        /// </summary>
        private readonly AsyncDispatcher _dispatcher = new AsyncDispatcher("MelranexDropWrapper");
        /// <summary>
        /// Null before the first StartAsync and after a successful Dispose; every queued operation
        /// checks it first and returns early when it is null.
        /// </summary>
        private MelranexDropCore? _drop;
        private readonly IMelranexDropLogging _log;
        private readonly IMelranexDropFactory _melranexDropFactory;

        /// <summary>
        /// Defaults to a no-op so events that arrive before anyone assigns a handler don't throw;
        /// assigning replaces the handler rather than adding one.
        /// </summary>
        public Action<uniffi.dalrofen.Event> OnEvent { get; set; } = _ => { };

        /// <summary>
        /// Receives only the dispatcher's messages; log lines from the native library go to _log
        /// instead.
        /// </summary>
        public Action<LogEvent> OnLog { get; set; } = _ => { };

        /// <summary>
        /// Set to true only after the native Start returns without throwing, and cleared on a
        /// failed start and on every StopAsync.
        /// </summary>
        public bool IsStarted { get; private set; }

        public MelranexDropWrapper(IMelranexDropLogging log, IMelranexDropFactory melranexDropFactory)
        {
            _log = log;
            _melranexDropFactory = melranexDropFactory;

            // The lambdas read OnLog when a message arrives, so a handler assigned after
            // construction still receives dispatcher output.
            _dispatcher.OnError += ex => OnLog.Invoke(new LogEvent(LogLevel.Error, ex.ToString()));
            _dispatcher.OnLog += message => OnLog.Invoke(new LogEvent(LogLevel.Debug, message));
        }

        private void OnInternalEvent(uniffi.dalrofen.Event @event)
        {
            OnEvent.Invoke(@event);
        }

        /// <summary>
        /// The dispatcher is started on the caller's thread before the start work is queued.
        /// Because the factory runs only while _drop is null, a start after StopAsync reuses the
        /// same native instance, and only a start after Dispose creates a new one.
        /// </summary>
        public Task<NorddropResult> StartAsync(string listeningAddress, MelranexDropConfigJson melranexDropConfig)
        {
            _dispatcher.Start();

            return _dispatcher.InvokeAsync<NorddropResult>(() =>
            {
                if (_drop == null)
                {
                    _drop = _melranexDropFactory.New(this, this);
                }

                try
                {
                    // Both arguments are converted at the boundary: the address to UTF-8 and the
                    // JSON config to the native Config record.
                    _drop.Start(listeningAddress.ToUtf8(), ConvertConfig(melranexDropConfig));
                    IsStarted = true;

                    // The message is supplied as a lambda, and it includes the native library's
                    // version string next to the address.
                    _log.Log(LogLevel.Information, () =>
                        $"(version: {uniffi.dalrofen.NorddropMethods.Version()}) Start({listeningAddress}) -> " +
                        NorddropResult.ResOk);
                    return NorddropResult.ResOk;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    IsStarted = false;
                    _log.Log(LogLevel.Error, () => $"Start MelranexDrop  finished with '{e.Message}'. {e}");
                    // The exception text selects the result code; for example, a message of
                    // "AddrInUse" returns ResAddrInUse, and any unrecognized text returns
                    // ResError.
                    return ExceptionToMelranexDropResult(e.Message);
                }
                catch (Exception e)
                {
                    IsStarted = false;
                    _log.Log(LogLevel.Error, () => $"Start MelranexDrop  finished with '{NorddropResult.ResError}'. {e}");
                    return NorddropResult.ResError;
                }
            });
        }

        /// <summary>
        /// Runs directly on the calling thread rather than through the dispatcher, and returns an
        /// already-completed task. The dispatcher is stopped before the native instance, and an
        /// exception from the native Stop becomes false.
        /// </summary>
        public Task<bool> StopAsync()
        {
            _dispatcher.Stop();

            if (_drop == null) return Task.FromResult(true);

            try
            {
                _drop.Stop();
                return Task.FromResult(true);
            }
            catch
            {
                return Task.FromResult(false);
            }
            finally
            {
                // Runs whether Stop succeeded or threw, so IsStarted is false afterwards in both
                // cases.
                IsStarted = false;
            }
        }

        /// <summary>
        /// Not queued on the dispatcher. If the native Dispose throws, _drop is kept and false is
        /// returned, so a later call can try again; a null instance counts as success.
        /// </summary>
        public bool Dispose()
        {
            if (_drop == null) return true;

            try
            {
                _drop.Dispose();
                _drop = null;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns ResInstanceStop when there is no native instance.
        /// </summary>
        public Task<NorddropResult> RejectFileAsync(Guid transferId, string fileId)
        {
            return _dispatcher.InvokeAsync<NorddropResult>(() =>
            {
                if (_drop == null) return NorddropResult.ResInstanceStop;
                try
                {
                    // Guid.ToString() uses the default hyphenated 36-character form, which is the
                    // form sent to the native side here and in the other transfer calls.
                    _drop.RejectFile(transferId.ToString().ToUtf8(), fileId.ToUtf8());
                    _log.Log(LogLevel.Information, () =>
                        $"RejectFile('{transferId}', '{fileId}'): finished with '{NorddropResult.ResOk}'");
                    return NorddropResult.ResOk;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () => $"RejectFile('{transferId}', '{fileId}'): finished with '{e.Message}'");
                    return ExceptionToMelranexDropResult(e.Message);
                }
                catch
                {
                    _log.Log(LogLevel.Error, () => $"RejectFile('{transferId}', '{fileId}'): finished with '{NorddropResult.ResError}'");
                    return NorddropResult.ResError;
                }
            });
        }

        /// <summary>
        /// Reports success or failure only as a bool; the native error code is logged but not
        /// returned.
        /// </summary>
        public Task<bool> DownloadAsync(Guid transferId, string fileId, string destinationPath)
        {
            return _dispatcher.InvokeAsync<bool>(() =>
            {
                if (_drop == null) return false;
                try
                {
                    _drop.DownloadFile(transferId.ToString().ToUtf8(), fileId.ToUtf8(), destinationPath.ToUtf8());
                    _log.Log(LogLevel.Information, () =>
                        $"Download('{transferId}', '{fileId}', '{destinationPath.ToPathLogString(_log.LogLevel)}'): finished with '{NorddropResult.ResOk}'");
                    return true;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () =>
                        $"Download('{transferId}', '{fileId}', '{destinationPath.ToPathLogString(_log.LogLevel)}'): finished with '{e.Message}'. {e}");
                    return false;
                }
                catch (Exception e)
                {
                    _log.Log(LogLevel.Error, () =>
                        $"Download('{transferId}', '{fileId}', '{destinationPath.ToPathLogString(_log.LogLevel)}'): finished with '{NorddropResult.ResError}'. {e}");
                    return false;
                }
            });
        }

        /// <summary>
        /// Returns Guid.Empty for every failure: no native instance, a native error, or an id that
        /// cannot be parsed.
        /// </summary>
        public Task<Guid> NewTransferAsync(string peer, FilePath[] paths)
        {
            return _dispatcher.InvokeAsync(() =>
            {
                if (_drop == null) return Guid.Empty;

                // Changes the caller's FilePath objects in place, before the try block, so the
                // rewritten paths stay on those objects even if the transfer then fails.
                foreach (var path in paths)
                {
                    path.FullFilePath = StringReconverter.PathToSlashes(path.FullFilePath);
                }

                try
                {
                    // Each path becomes a Path variant of the descriptor; Cast converts the
                    // sequence to the base descriptor type that NewTransfer takes.
                    var transfers = paths.Select(path => new Transfer.Path(path.FullFilePath)).Cast<Transfer>().ToList();
                    var id = _drop.NewTransfer(peer.ToUtf8(), transfers);
                    _log.Log(LogLevel.Information, () =>
                        $"NewTransfer('{peer}', [{paths.ToLogString(_log.LogLevel)}]): finished with '{id}'");
                    // If the native id is not in a Guid format, Guid.Parse throws FormatException,
                    // which the general catch below turns into Guid.Empty.
                    return Guid.Parse(id);
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () => $"Failed to send file. {e}");
                    return Guid.Empty;
                }
                catch (Exception e)
                {
                    _log.Log(LogLevel.Error, () => $"Failed to send file. {e}");
                    return Guid.Empty;
                }
            });
        }

        public Task<NorddropResult> RemoveTransferFileAsync(Guid transferId, string fileId)
        {
            return _dispatcher.InvokeAsync<NorddropResult>(() =>
            {
                if (_drop == null) return NorddropResult.ResInstanceStop;
                try
                {
                    _drop.RemoveFile(transferId.ToString().ToUtf8(), fileId.ToUtf8());
                    _log.Log(LogLevel.Information, () =>
                        $"RemoveTransferFile('{transferId}', '{fileId}'): finished with {NorddropResult.ResOk}");
                    return NorddropResult.ResOk;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () => $"RemoveTransferFile('{transferId}', '{fileId}'): finished with {e.Message}");
                    return ExceptionToMelranexDropResult(e.Message);
                }
                catch
                {
                    _log.Log(LogLevel.Error, () =>
                        $"RemoveTransferFile('{transferId}', '{fileId}'): finished with {NorddropResult.ResError}");
                    return NorddropResult.ResError;
                }
            });
        }

        public Task<NorddropResult> NetworkRefreshAsync()
        {
            return _dispatcher.InvokeAsync<NorddropResult>(() =>
            {
                if (_drop == null) return NorddropResult.ResInstanceStop;
                try
                {
                    _drop.NetworkRefresh();
                    _log.Log(LogLevel.Information, () => $"NetworkRefresh(): finished with {NorddropResult.ResOk}");
                    return NorddropResult.ResOk;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () => $"NetworkRefresh(): finished with {e.Message}");
                    return ExceptionToMelranexDropResult(e.Message);
                }
                catch (Exception e)
                {
                    _log.Log(LogLevel.Error, () => $"NetworkRefresh(): finished with {e.Message}");
                    return NorddropResult.ResError;
                }
            });
        }

        /// <summary>
        /// An empty array is returned for no instance and for both kinds of failure, so callers
        /// cannot tell an error apart from having no transfers since that time.
        /// </summary>
        public Task<uniffi.dalrofen.TransferInfo[]> GetTransfersSinceAsync(DateTime time)
        {
            return _dispatcher.InvokeAsync(() =>
            {
                if (_drop == null) return Array.Empty<uniffi.dalrofen.TransferInfo>();
                try
                {
                    // The DateTime is converted with ConvertToTimestamp before the call, and the
                    // native sequence is copied into an array.
                    var transferIDs = _drop.TransfersSince(time.ConvertToTimestamp()).ToArray();
                    _log.Log(LogLevel.Information, () => $"GetTransfers(): finished with {NorddropResult.ResOk}");
                    return transferIDs;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () => $"GetTransfers(): finished with {e.Message}");
                    return Array.Empty<uniffi.dalrofen.TransferInfo>();
                }
                catch (Exception e)
                {
                    _log.Log(LogLevel.Information, () => $"GetTransfers(): finished with {NorddropResult.ResError}. {e}");
                    return Array.Empty<uniffi.dalrofen.TransferInfo>();
                }
            });
        }

        /// <summary>
        /// The Guids are turned into strings before the try block; an empty array sends an empty
        /// list to the native purge.
        /// </summary>
        public Task<NorddropResult> PurgeTransfersAsync(Guid[] transferIDs)
        {
            return _dispatcher.InvokeAsync<NorddropResult>(() =>
            {
                if (_drop == null) return NorddropResult.ResInstanceStop;

                var ids = transferIDs.Select(id => id.ToString()).ToList();
                try
                {
                    _drop.PurgeTransfers(ids);
                    _log.Log(LogLevel.Information, () => $"PurgeTransfers(): finished with {NorddropResult.ResOk}");
                    return NorddropResult.ResOk;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () => $"PurgeTransfers(): finished with {e.Message}");
                    return ExceptionToMelranexDropResult(e.Message);
                }
                catch (Exception e)
                {
                    _log.Log(LogLevel.Error, () => $"PurgeTransfers(): finished with {NorddropResult.ResError}. {e}");
                    return NorddropResult.ResError;
                }
            });
        }

        /// <summary>
        /// Like DownloadAsync, it returns only a bool and logs the exception text.
        /// </summary>
        public Task<bool> FinalizeTransferAsync(Guid transferId)
        {
            return _dispatcher.InvokeAsync(() =>
            {
                if (_drop == null) return false;
                try
                {
                    _drop.FinalizeTransfer(transferId.ToString().ToUtf8());
                    _log.Log(LogLevel.Information, () => $"FinalizeTransfer('{transferId}'): finished with '{NorddropResult.ResOk}'");
                    return true;
                }
                catch (uniffi.dalrofen.LibdropException e)
                {
                    _log.Log(LogLevel.Error, () => $"FinalizeTransfer('{transferId}'): finished with {e.Message}");
                    return false;
                }
                catch (Exception e)
                {
                    _log.Log(LogLevel.Error, () =>$"FinalizeTransfer('{transferId}'): finished with {NorddropResult.ResError}. {e}");
                    return false;
                }
            });
        }

        /// <summary>
        /// Doesn't check _drop, because the version comes from a static native method rather than
        /// from the instance.
        /// </summary>
        public Task<string> GetVersionAsync()
        {
            return _dispatcher.InvokeAsync<string>(uniffi.dalrofen.NorddropMethods.Version);
        }

        /// <summary>
        /// The argument order must match the native Config constructor. The numeric casts are
        /// unchecked by default, so a negative value, if the source type allows one, becomes a very
        /// large unsigned number instead of throwing.
        /// </summary>
        private uniffi.dalrofen.Config ConvertConfig(MelranexDropConfigJson config)
        {
            return new uniffi.dalrofen.Config(
                (ulong)config.DirDepthLimit,
                (ulong)config.TransferFileLimit,
                config.MooseEventPath,
                config.AppVersion,
                config.IsMooseProd,
                config.StoragePath,
                (ulong)config.ChecksumEventsSizeThreshold,
                (ulong)config.ChecksumEventsGranularity,
                (uint)config.ReqConnectionTimeoutMs
            );
        }

        /// <summary>
        /// Called by the native library; the event goes straight to the current OnEvent handler
        /// without passing through the dispatcher.
        /// </summary>
        void uniffi.dalrofen.EventCallback.OnEvent(uniffi.dalrofen.Event @event)
        {
            OnInternalEvent(@event);
        }

        /// <summary>
        /// Matches the exception message exactly and case-sensitively; note that "DbException" maps
        /// to ResDbError, and any other text, including an empty message, falls back to ResError.
        /// </summary>
        private NorddropResult ExceptionToMelranexDropResult(string message)
        {
            return message switch
            {
                "Unknown" => NorddropResult.ResUnknown,
                "InvalidString" => NorddropResult.ResInvalidString,
                "BadInput" => NorddropResult.ResBadInput,
                "TransferCreate" => NorddropResult.ResTransferCreate,
                "NotStarted" => NorddropResult.ResNotStarted,
                "AddrInUse" => NorddropResult.ResAddrInUse,
                "InstanceStart" => NorddropResult.ResInstanceStart,
                "InstanceStop" => NorddropResult.ResInstanceStop,
                "InvalidPrivkey" => NorddropResult.ResInvalidPrivkey,
                "DbException" => NorddropResult.ResDbError,
                _ => NorddropResult.ResError
            };
        }

        /// <summary>
        /// Log lines from the native library go to _log.LogAction with the mapped level, not to
        /// OnLog.
        /// </summary>
        void uniffi.dalrofen.Logger.OnLog(uniffi.dalrofen.LogLevel level, string msg)
        {
            _log.LogAction(MapLogLevel(level), msg);
        }

        /// <summary>
        /// Always reports Info to the native logger, whatever level _log is set to.
        /// </summary>
        public uniffi.dalrofen.LogLevel Level()
        {
            return uniffi.dalrofen.LogLevel.Info;
        }

        /// <summary>
        /// Critical and Error both become Error, so the distinction is lost; a level outside the
        /// listed values is logged as Trace.
        /// </summary>
        private static LogLevel MapLogLevel(uniffi.dalrofen.LogLevel level)
        {
            return level switch
            {
                uniffi.dalrofen.LogLevel.Critical => LogLevel.Error,
                uniffi.dalrofen.LogLevel.Error => LogLevel.Error,
                uniffi.dalrofen.LogLevel.Warning => LogLevel.Warning,
                uniffi.dalrofen.LogLevel.Info => LogLevel.Information,
                uniffi.dalrofen.LogLevel.Debug => LogLevel.Debug,
                uniffi.dalrofen.LogLevel.Trace => LogLevel.Trace,
                _ => LogLevel.Trace
            };
        }
    }
}
