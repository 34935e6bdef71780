/*
 * Wraps a native file-transfer instance behind async methods that return result codes, booleans,
 * GUIDs or arrays instead of throwing. StartAsync starts the dispatcher and lazily creates the
 * instance through the factory, handing over this object as both event callback and logger. Every
 * operation after that, except StopAsync and Dispose, runs its native call inside
 * _dispatcher.InvokeAsync and turns each exception into a return value. Events and log lines
 * coming back from the native side are forwarded to the OnEvent action and to _log. IsStarted
 * becomes true after a successful start and false after a stop, a failed start or a PanicException
 * in any operation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.MelranexDrop.Core;
using NorddropResult = BrareVan.MelranexDrop.Utilities.DalrofenResult;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Utilities;
using uniffi.dalrofen;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace BrareVan.MelranexDrop.MelranexDropWrap;

/// <summary>
/// Implements the native EventCallback and Logger interfaces itself, so one object both drives the
/// instance and receives its callbacks.
/// </summary>
internal class MelranexDropWrapper : IMelranexDropManagerService, EventCallback, Logger, IDisposable
{
    /// <summary>
    /// Set true only after _drop.Start returns without throwing. Operations do not check it; they
    /// only check whether _drop is null.
    /// </summary>
    public bool IsStarted { get; private set; }
    private readonly AsyncDispatcher _dispatcher = new("MelranexDropWrapper");
    private readonly IMelranexDropLogging _log;
    private readonly IMelranexDropFactory _melranexDropFactory;
    /// <summary>
    /// Defaults to a no-op so events and dispatcher logs can be raised before any subscriber is
    /// attached.
    /// </summary>
    public Action<Event> OnEvent { get; set; } = _ => { };
    public Action<LogEvent> OnLog { get; set; } = _ => { };

    /// <summary>
    /// Null until the first StartAsync and again after Dispose. StopAsync leaves it set, so a later
    /// StartAsync reuses the same instance.
    /// </summary>
    private IDalroFen? _drop;

    public MelranexDropWrapper(IMelranexDropLogging log, IMelranexDropFactory melranexDropFactory)
    {
        _log = log;
        _melranexDropFactory = melranexDropFactory;

        // Dispatcher failures surface through OnLog as Error entries and its own messages as
        // Debug, not through _log.
        _dispatcher.OnError += ex => OnLog(new(LogLevel.Error, ex.ToString()));
        _dispatcher.OnLog += message => OnLog(new(LogLevel.Debug, message));
    }

    private void OnInternalEvent(Event @event)
    {
        OnEvent(@event);
    }

    /// <summary>
    /// Returns ResOk on success; a LibdropException is mapped from its message, and every other
    /// exception yields ResError.
    /// </summary>
    public Task<NorddropResult> StartAsync(string listeningAddress, MelranexDropConfig melranexDropConfig)
    {
        // The dispatcher must be running before InvokeAsync queues the start work below.
        _dispatcher.Start();

        return _dispatcher.InvokeAsync(() =>
        {
            // Created once and kept across stop/start cycles. The same wrapper is passed for both
            // factory arguments because it implements both callback interfaces.
            _drop ??= _melranexDropFactory.New(this, this);
            try
            {
                _drop.Start(listeningAddress.ToUtf8(), ConvertConfig(melranexDropConfig));
                IsStarted = true;

                _log.Log(LogLevel.Information,
                    () => $"Started MelranexDrop (version: {NorddropMethods.Version()}) Start({listeningAddress}) -> {NorddropResult.ResOk}");

                return NorddropResult.ResOk;
            }
            catch (LibdropException ex)
            {
                IsStarted = false;
                _log.Log(LogLevel.Error,
                    () => $"Start MelranexDrop finished with '{ex.Message}'. {ex}");
                // The native error kind arrives only as the exception message, for example
                // "AddrInUse" becomes ResAddrInUse.
                return ExceptionToMelranexDropResult(ex.Message);
            }
            catch (PanicException ex)
            {
                IsStarted = false;
                _log.Log(LogLevel.Error,
                    () => $"Start MelranexDrop finished with '{NorddropResult.ResError}'. {ex}");
                return NorddropResult.ResError;
            }
            catch (Exception ex)
            {
                IsStarted = false;
                _log.Log(LogLevel.Error,
                    () => $"Start MelranexDrop finished with '{NorddropResult.ResError}'. {ex}");
                return NorddropResult.ResError;
            }
        });
    }

    /// <summary>
    /// Runs on the caller's thread rather than through the dispatcher and always returns an already
    /// completed task. The dispatcher is stopped first, so it is halted even when the native stop
    /// then fails.
    /// </summary>
    public Task<bool> StopAsync()
    {
        _dispatcher.Stop();
        // Stopping an instance that was never created or never started counts as success.
        if (_drop == null || !IsStarted)
        {
            return Task.FromResult(true);
        }

        try
        {
            _drop.Stop();
            _log.Log(LogLevel.Information,
                () => "Stopped MelranexDrop");
            return Task.FromResult(true);
        }
        catch (Exception e)
        {
            _log.Log(LogLevel.Error,
                () => $"Stop MelranexDrop finished with '{NorddropResult.ResError}'. {e}");
            return Task.FromResult(false);
        }
        finally
        {
            // Runs on both paths, so a failed native stop still leaves the wrapper marked as not
            // started.
            IsStarted = false;
        }
    }

    /// <summary>
    /// Releases the native instance only if it implements IDisposable. Later operations then return
    /// their "no instance" values, such as ResInstanceStop, false, Guid.Empty or an empty array.
    /// </summary>
    public void Dispose()
    {
        (_drop as IDisposable)?.Dispose();
        _drop = null;
        _log.Log(LogLevel.Information, () => "MelranexDrop is disposed");
    }

    /// <summary>
    /// Transfer ids reach the native side as Guid.ToString() text in the default hyphenated form,
    /// converted with ToUtf8 like the file id.
    /// </summary>
    public Task<NorddropResult> RejectFileAsync(Guid transferId, string fileId)
    {
        return _dispatcher.InvokeAsync(() =>
        {
            if (_drop == null)
            {
                return NorddropResult.ResInstanceStop;
            }

            try
            {
                _drop.RejectFile(transferId.ToString().ToUtf8(), fileId.ToUtf8());

                _log.Log(LogLevel.Information,
                    () => $"RejectFile('{transferId}', '{fileId}'): finished with '{NorddropResult.ResOk}'");
                return NorddropResult.ResOk;
            }
            catch (LibdropException e)
            {
                _log.Log(LogLevel.Error,
                    () => $"RejectFile('{transferId}', '{fileId}'): finished with '{e.Message}'");

                return ExceptionToMelranexDropResult(e.Message);
            }
            catch (PanicException e)
            {
                _log.Log(LogLevel.Error,
                    () => $"RejectFile('{transferId}', '{fileId}'): finished with '{NorddropResult.ResError}'. {e.Message}");
                // A panic from the native side is treated as having taken the instance down, so
                // IsStarted is cleared, while ordinary errors leave it unchanged.
                IsStarted = false;
                return NorddropResult.ResError;
            }
            catch (Exception e)
            {
                _log.Log(LogLevel.Error,
                    () => $"RejectFile('{transferId}', '{fileId}'): finished with '{NorddropResult.ResError}'. {e.Message}");

                return NorddropResult.ResError;
            }
        });
    }

    /// <summary>
    /// Collapses every failure, including a missing instance, into false, so the caller cannot tell
    /// the reasons apart.
    /// </summary>
    public Task<bool> DownloadAsync(Guid transferId, string fileId, string destinationPath)
    {
        return _dispatcher.InvokeAsync(() =>
        {
            if (_drop == null)
            {
                return false;
            }

            try
            {
                _drop.DownloadFile(transferId.ToString().ToUtf8(), fileId.ToUtf8(), destinationPath.ToUtf8());

                _log.Log(LogLevel.Information,
                    () =>
                        $"Download('{transferId}', '{fileId}', '{destinationPath.ToPathLogString(_log.LogLevel)}'): finished with '{NorddropResult.ResOk}'");
                return true;
            }
            catch (LibdropException e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"Download('{transferId}', '{fileId}', '{destinationPath.ToPathLogString(_log.LogLevel)}'): finished with '{e.Message}'. {e}");

                return false;
            }
            catch (PanicException e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"Download('{transferId}', '{fileId}', '{destinationPath.ToPathLogString(_log.LogLevel)}'): finished with '{NorddropResult.ResError}'. {e}");
                IsStarted = false;

                return false;
            }
            catch (Exception e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"Download('{transferId}', '{fileId}', '{destinationPath.ToPathLogString(_log.LogLevel)}'): finished with '{NorddropResult.ResError}'. {e}");

                return false;
            }
        });
    }

    /// <summary>
    /// Guid.Empty is the failure value for a missing instance and for every caught exception.
    /// </summary>
    public Task<Guid> NewTransferAsync(string peer, FilePath[] paths)
    {
        return _dispatcher.InvokeAsync(() =>
        {
            if (_drop == null)
            {
                return Guid.Empty;
            }

            // Mutate in place to avoid allocations
            foreach (var path in paths)
            {
                // Runs before the try block and changes the caller's FilePath objects, so the
                // normalized paths stay in place even if the transfer fails.
                path.FullFilePath = path.FullFilePath.PathToSlashes();
            }

            try
            {
                // Each path becomes a TransferDescriptor.Path, and Cast turns the list into the
                // base type that NewTransfer takes.
                var descriptors = paths
                    .Select(path => new TransferDescriptor.Path(path.FullFilePath))
                    .Cast<TransferDescriptor>()
                    .ToList();

                var newTransfer = _drop.NewTransfer(peer.ToUtf8(), descriptors);

                _log.Log(LogLevel.Information,
                    () =>
                        $"NewTransfer('{peer}', [{paths.ToLogString(_log.LogLevel)}]): finished with '{newTransfer}'");

                // If the returned id is not valid GUID text, Guid.Parse throws a FormatException.
                // The last catch handles it and returns Guid.Empty even though the transfer was
                // created.
                return Guid.Parse(newTransfer);
            }
            catch (LibdropException e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"Failed to send file. {e}");
                return Guid.Empty;
            }
            catch (PanicException e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"Failed to send file. {e}");
                IsStarted = false;
                return Guid.Empty;
            }
            catch (Exception e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"Failed to send file. {e}");

                return Guid.Empty;
            }
        });
    }

    /// <summary>
    /// Follows the same mapping as RejectFileAsync: ResInstanceStop without an instance, ResOk on
    /// success, message mapping for LibdropException and ResError otherwise.
    /// </summary>
    public Task<NorddropResult> RemoveTransferFileAsync(Guid transferId, string fileId)
    {
        return _dispatcher.InvokeAsync(() =>
        {
            if (_drop == null)
            {
                return NorddropResult.ResInstanceStop;
            }

            try
            {
                _drop.RemoveFile(transferId.ToString().ToUtf8(), fileId.ToUtf8());

                _log.Log(LogLevel.Information,
                    () => $"RemoveTransferFile('{transferId}', '{fileId}'): finished with {NorddropResult.ResOk}");
                return NorddropResult.ResOk;
            }
            catch (LibdropException e)
            {
                _log.Log(LogLevel.Error,
                    () => $"RemoveTransferFile('{transferId}', '{fileId}'): finished with {e.Message}");

                return ExceptionToMelranexDropResult(e.Message);
            }
            catch (PanicException e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"RemoveTransferFile('{transferId}', '{fileId}'): finished with {NorddropResult.ResError}. {e.Message}");
                IsStarted = false;

                return NorddropResult.ResError;
            }
            catch (Exception e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"RemoveTransferFile('{transferId}', '{fileId}'): finished with {NorddropResult.ResError}. {e.Message}");

                return NorddropResult.ResError;
            }
        });
    }

    /// <summary>
    /// Takes no arguments and only forwards the refresh to the native instance, with the usual
    /// result mapping.
    /// </summary>
    public Task<NorddropResult> NetworkRefreshAsync()
    {
        return _dispatcher.InvokeAsync(() =>
        {
            if (_drop == null)
            {
                return NorddropResult.ResInstanceStop;
            }

            try
            {
                _drop.NetworkRefresh();

                _log.Log(LogLevel.Information,
                    () => $"NetworkRefresh(): finished with {NorddropResult.ResOk}");
                return NorddropResult.ResOk;
            }
            catch (LibdropException e)
            {
                _log.Log(LogLevel.Error,
                    () => $"NetworkRefresh(): finished with " + e.Message);

                return ExceptionToMelranexDropResult(e.Message);
            }
            catch (PanicException e)
            {
                _log.Log(LogLevel.Error,
                    () => $"NetworkRefresh(): finished with " + e.Message);
                IsStarted = false;

                return NorddropResult.ResError;
            }
            catch (Exception e)
            {
                _log.Log(LogLevel.Error,
                    () => $"NetworkRefresh(): finished with " + e.Message);

                return NorddropResult.ResError;
            }
        });
    }

    /// <summary>
    /// An empty array stands for both "no transfers" and any failure. The time is passed through
    /// ConvertToTimestamp before the native query.
    /// </summary>
    public Task<TransferInfo[]> GetTransfersSinceAsync(DateTime time)
    {
        return _dispatcher.InvokeAsync(() =>
        {
            if (_drop == null)
            {
                return [];
            }

            try
            {
                var transfers = _drop.TransfersSince(time.ConvertToTimestamp()).ToArray();
                _log.Log(LogLevel.Information,
                    () =>
                        $"GetTransfers(): finished with {NorddropResult.ResOk}");
                return transfers;
            }
            catch (LibdropException e)
            {
                _log.Log(LogLevel.Error,
                    () => $"GetTransfers(): finished with " + e.Message);

                return [];
            }
            catch (PanicException e)
            {
                // PanicException and other exceptions are logged at Information here, while the
                // LibdropException branch logs at Error.
                _log.Log(LogLevel.Information,
                    () =>
                        $"GetTransfers(): finished with {NorddropResult.ResError}. {e}");
                IsStarted = false;

                return [];
            }
            catch (Exception e)
            {
                _log.Log(LogLevel.Information,
                    () =>
                        $"GetTransfers(): finished with {NorddropResult.ResError}. {e}");

                return [];
            }
        });
    }

    public Task<NorddropResult> PurgeTransfersAsync(Guid[] transferIDs)
    {
        return _dispatcher.InvokeAsync(() =>
        {
            if (_drop == null)
            {
                return NorddropResult.ResInstanceStop;
            }
            // Unlike the other operations, the ids are passed as plain strings without ToUtf8. The
            // conversion sits outside the try block, but Guid.ToString does not throw.
            var stringIds = transferIDs.Select(id => id.ToString()).ToList();

            try
            {
                _drop.PurgeTransfers(stringIds);

                _log.Log(LogLevel.Information,
                    () =>
                        $"PurgeTransfers(): finished with {NorddropResult.ResOk}");
                return NorddropResult.ResOk;
            }
            catch (LibdropException e)
            {
                _log.Log(LogLevel.Error,
                    () => $"PurgeTransfers(): finished with " + e.Message);

                return ExceptionToMelranexDropResult(e.Message);
            }
            catch (PanicException e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"PurgeTransfers(): finished with {NorddropResult.ResError}. {e}");
                IsStarted = false;

                return NorddropResult.ResError;
            }
            catch (Exception e)
            {
                _log.Log(LogLevel.Error,
                    () =>
                        $"PurgeTransfers(): finished with {NorddropResult.ResError}. {e}");

                return NorddropResult.ResError;
            }
        });
    }

    /// <summary>
    /// Copies each setting into the native Config, casting the counts to ulong and the retry
    /// settings to uint as the constructor requires.
    /// </summary>
    private Config ConvertConfig(MelranexDropConfig config)
    {
        return new Config(
            dirDepthLimit: (ulong)config.DirDepthLimit,
            transferFileLimit: (ulong)config.TransferFileLimit,
            mooseEventPath: config.MooseEventPath,
            mooseIsProd: config.IsMooseProd,
            storagePath: config.StoragePath,
            checksumEventsSizeThreshold: (ulong)config.ChecksumEventsSizeThreshold,
            checksumEventsGranularity: (ulong)config.ChecksumEventsGranularity,
            connectionRetries: (uint)config.ConnectionRetries,
            autoRetryIntervalMs: (uint)config.AutoRetryIntervalMs);
    }

    /// <summary>
    /// Matches the exact message text, so any message not listed here, including a different
    /// casing, falls back to ResError. "DbException" is the one name that maps to a differently
    /// named code, ResDbError.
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
    /// Called by the native instance and forwarded through OnInternalEvent to the OnEvent action,
    /// on whatever thread the native side uses.
    /// </summary>
    void EventCallback.OnEvent(Event @event)
    {
        OnInternalEvent(@event);
    }

    /// <summary>
    /// Native log lines go straight to _log.LogAction with the mapped level, not through the
    /// lambda-based _log.Log used elsewhere.
    /// </summary>
    void Logger.OnLog(uniffi.dalrofen.LogLevel level, string msg)
    {
        _log.LogAction.Invoke(MapLogLevel(level), msg);
    }

    /// <summary>
    /// Always reports Info to the native side, whatever _log.LogLevel is set to.
    /// </summary>
    public uniffi.dalrofen.LogLevel Level()
    {
        return uniffi.dalrofen.LogLevel.Info;
    }

    /// <summary>
    /// Critical has no separate mapping and becomes Error. Any unlisted native level falls back to
    /// Trace, the lowest level.
    /// </summary>
    private static Microsoft.Extensions.Logging.LogLevel MapLogLevel(uniffi.dalrofen.LogLevel level)
    {
        return level switch
        {
            uniffi.dalrofen.LogLevel.Critical => Microsoft.Extensions.Logging.LogLevel.Error,
            uniffi.dalrofen.LogLevel.Error => Microsoft.Extensions.Logging.LogLevel.Error,
            uniffi.dalrofen.LogLevel.Warning => Microsoft.Extensions.Logging.LogLevel.Warning,
            uniffi.dalrofen.LogLevel.Info => Microsoft.Extensions.Logging.LogLevel.Information,
            uniffi.dalrofen.LogLevel.Debug => Microsoft.Extensions.Logging.LogLevel.Debug,
            uniffi.dalrofen.LogLevel.Trace => Microsoft.Extensions.Logging.LogLevel.Trace,
            _ => Microsoft.Extensions.Logging.LogLevel.Trace,
        };
    }
}
