/*
 * Wraps a native drop instance behind the service interface: Start creates it through the factory,
 * checks the library version and starts it, and Stop stops it, disposes it and clears the field.
 * Strings are converted to UTF-8 before each native call. The event and log callbacks convert
 * native text back to UTF-16 before handing it to the client notifier and the logging object. The
 * instance lives in one field shared by the transfer methods, so those need Start to have created
 * it. CancelTransfer and Download turn a missing instance into false, while the others let the
 * exception reach the caller.
 */
using System;
using Newtonsoft.Json;

using Norddrop.DotNet;

using DraviRel.MelranexDrop.Client.Common;
using DraviRel.MelranexDrop.Client.Core;
using DraviRel.MelranexDrop.Client.Core.Logging;
using DraviRel.MelranexDrop.Client.Core.MelranexDropEvents;
using DraviRel.MelranexDrop.Client.Utilities;

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
{
    internal class MelranexDropManagerService : IMelranexDropManagerService
    {
        /// <summary>
        /// Start refuses to run unless the text returned by Norddrop.Version() contains this
        /// string.
        /// </summary>
        private const string MelranexDropTargetVersion = "v5.0.1";

        /// <summary>
        /// Null until the first Start, created lazily there, and set back to null by a Stop that
        /// completes.
        /// </summary>
        private Norddrop _drop;

        /// <summary>
        /// Both delegates are built once in the constructor and kept in fields. The same instances
        /// therefore stay referenced for as long as the service lives and are reused for every
        /// instance the factory creates.
        /// </summary>
        private readonly Norddrop.EventDelegate _eventDelegate;
        private readonly Norddrop.LoggerDelegate _loggerDelegate;
        private readonly IMelranexDropManagerClientNotifier _melranexDropManagerClient;
        private readonly IMelranexDropLogging _melranexDropLogging;
        private readonly IMelranexDropFactory _melranexDropFactory;

        public bool IsStarted { get; private set; }
        public Action<string> OnEvent { get; set; } = _ => { };
        public Action<LogEvent> OnLog { get; set; } = _ => { };

        public MelranexDropManagerService(IMelranexDropManagerClientNotifier melranexDropManagerClient, IMelranexDropLogging melranexDropLogging, IMelranexDropFactory melranexDropFactory)
        {
            _melranexDropManagerClient = melranexDropManagerClient;
            _melranexDropLogging = melranexDropLogging;
            _melranexDropFactory = melranexDropFactory;

            _eventDelegate = new Norddrop.EventDelegate(OnJsonEvent);
            _loggerDelegate = new Norddrop.LoggerDelegate(OnLogInternal);
        }

        /// <summary>
        /// Creates a native instance wired to this service's event and log callbacks, at the log
        /// level the logging object reports when this is called.
        /// </summary>
        private Norddrop MelranexDropFactory()
        {
            return _melranexDropFactory.New(_eventDelegate, _melranexDropLogging.LogLevel, _loggerDelegate);
        }

        /// <summary>
        /// Forwards the native library's logging to the client logging.
        /// </summary>
        private void OnLogInternal(NorddropLogLevel level, string message)
        {
            // Converted before the lambda so the lambda captures the UTF-16 text rather than the
            // native string.
            var recodedMessage = StringReconverter.ToUtf16(message);
            _melranexDropLogging.Log(level, () => recodedMessage);
        }

        /// <summary>
        /// JSon event generator from Rust library
        /// </summary>
        /// <param name="message">JSon to be read out of a Rust library</param>
        private void OnJsonEvent(string message)
        {
            // Native event text is reconverted to UTF-16 before the client notifier sees it.
            var text = StringReconverter.ToUtf16(message);
            _melranexDropManagerClient.OnMelranexDropEvent(text);
        }

        ///<inheritdoc cref="IMelranexDropManagerService.Start(string, MelranexDropConfigJson)"/>
        public bool Start(string listeningAddress, MelranexDropConfigJson melranexDropConfig)
        {
            // Reuses an instance left by an earlier Start that was not stopped, including one
            // whose version check failed.
            if (_drop == null)
            {
                _drop = MelranexDropFactory();
            }

            var freshDrop = _drop;
            string actualVersion = Norddrop.Version();
            // This is a substring test, so any reported version text that contains the target
            // string passes.
            if (!actualVersion.Contains(MelranexDropTargetVersion))
            {
                _melranexDropLogging.Log(NorddropLogLevel.LogError,
                    () => $"MelranexDrop.Start: expected version: '{MelranexDropTargetVersion}' found version '{actualVersion}'.");
                // Returns before starting, leaving IsStarted unchanged and the created instance in
                // the field.
                return false;
            }

            _melranexDropLogging.Log(NorddropLogLevel.LogInfo, () => $"Version: {actualVersion}");
            var result = freshDrop.Start(
                StringReconverter.ToUtf8(listeningAddress),
                StringReconverter.ToUtf8(melranexDropConfig.ToJson()));

            _melranexDropLogging.Log(NorddropLogLevel.LogInfo, () => $"Start({listeningAddress}) -> {result}");
            // IsStarted reflects only the latest Start result; anything other than ResOk sets it
            // false.
            IsStarted = result == NorddropResult.ResOk;
            return result == NorddropResult.ResOk;
        }

        ///<inheritdoc cref="IMelranexDropManagerService.Stop"/>
        public bool Stop()
        {
            // Nothing was created, so there is nothing to stop; the try and finally are not
            // reached and IsStarted keeps its value.
            if (_drop == null)
            {
                return true;
            }

            try
            {
                // If Stop or Dispose throws, the field is not cleared and false is returned, but
                // the finally block still marks the service as not started.
                _drop?.Stop();
                _drop?.Dispose();
                _drop = null;
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                IsStarted = false;
            }
        }

        ///<inheritdoc cref="IMelranexDropManagerService.RejectFile"/>
        public NorddropResult RejectFile(Guid sessionId, string fileIndex)
        {
            // Requires a started instance, because with a null field the call throws to the
            // caller. The Guid is sent in its default hyphenated text form.
            return _drop.RejectFile(StringReconverter.ToUtf8(sessionId.ToString()), StringReconverter.ToUtf8(fileIndex));
        }

        ///<inheritdoc cref="IMelranexDropManagerService.CancelTransfer(Guid)"/>
        public bool CancelTransfer(Guid sessionId)
        {
            try
            {
                // A null instance throws inside the try, so the exception is logged and false is
                // returned instead.
                var dropCopy = _drop;
                var rez = dropCopy.CancelTransfer(StringReconverter.ToUtf8(sessionId.ToString()));
                _melranexDropLogging.Log(NorddropLogLevel.LogInfo, () => $"MelranexDrop: CancelTransfer ('{sessionId}')->{rez}.");
                return rez == NorddropResult.ResOk;
            }
            catch (Exception e)
            {
                _melranexDropLogging.Error(() => $"MelranexDrop: ERROR CancelTransfer ({sessionId}).", e);
                return false;
            }
        }

        ///<inheritdoc cref="IMelranexDropManagerService.Download"/>
        public bool Download(Guid sessionId, string fileId, string destinationPath)
        {
            try
            {
                var drop = _drop;
                // The file id is normalized with PathToSlashes before the call, and that
                // normalized form is what the log line passes to FileNameToHash.
                string adjustedFileName = StringReconverter.PathToSlashes(fileId);
                var result = drop.Download(
                    StringReconverter.ToUtf8(sessionId.ToString()),
                    StringReconverter.ToUtf8(adjustedFileName),
                    StringReconverter.ToUtf8(destinationPath));

                _melranexDropLogging.Log(
                    NorddropLogLevel.LogInfo,
                    () =>
                        $"MelranexDrop: Download ('{sessionId}', {adjustedFileName.FileNameToHash()}, {destinationPath.FileNameToHash()})->{result}.");

                return result == NorddropResult.ResOk;
            }
            catch
            {
                _melranexDropLogging.Log(NorddropLogLevel.LogError, () => $"MelranexDrop: ERROR CancelTransfer ({sessionId}).");
                return false;
            }
        }

        ///<inheritdoc cref="IMelranexDropManagerService.NewTransfer"/>
        public Guid NewTransfer(string peer, FilePath[] fullFileName)
        {
            // Each item's FullFilePath is rewritten in place, so the caller's FilePath objects
            // keep the normalized paths after the call.
            var drop = _drop;
            foreach (var item in fullFileName)
            {
                item.FullFilePath = StringReconverter.PathToSlashes(item.FullFilePath);
            }

            var text = drop.NewTransfer(
                StringReconverter.ToUtf8(peer),
                StringReconverter.ToUtf8(fullFileName.ToJson()));

            // A null reply means no transfer was created and is reported as Guid.Empty. Any other
            // reply must be GUID text, or Guid.Parse throws FormatException.
            if (text == null)
            {
                return Guid.Empty;
            }

            var transferGuid = Guid.Parse(text);
            _melranexDropLogging.Log(
                NorddropLogLevel.LogTrace,
                () => $"MelranexDrop: NewTransfer ('{peer}',{fullFileName.ToJson()})->{transferGuid}.");
            return transferGuid;
        }

        ///<inheritdoc cref="IMelranexDropManagerService.PurgeTransfersUntil"/>
        public bool PurgeTransfersUntil(DateTime time)
        {
            // The DateTime goes through ConvertToTimestamp, and only ResOk counts as success.
            return _drop.PurgeTransfersUntil(time.ConvertToTimestamp()) == NorddropResult.ResOk;
        }

        ///<inheritdoc cref="IMelranexDropManagerService.RemoveTransferFile"/>
        public NorddropResult RemoveTransferFile(Guid transferId, string fileName)
        {
            return _drop.RemoveTransferFile(StringReconverter.ToUtf8(transferId.ToString()), StringReconverter.ToUtf8(fileName));
        }

        ///<inheritdoc cref="IMelranexDropManagerService.GetTransfersSince"/>
        public Transfer[] GetTransfersSince(DateTime time)
        {
            var drop = _drop;
            var transferTimestamp = time.ConvertToTimestamp();
            // The native reply is JSON text, reconverted to UTF-16 and then deserialized into the
            // transfer array.
            var transfersData = drop.GetTransfersSince(transferTimestamp);
            return StringReconverter.ToUtf16(transfersData).FromJson<Transfer[]>();
        }

        public NorddropResult PurgeTransfers(Guid[] transferIDs)
        {
            var drop = _drop;
            var text = transferIDs.ToJson();
            // The id list is serialized with ToJson, and the native result is returned as is.
            return drop.PurgeTransfers(text);
        }

        public NorddropResult NetworkRefresh()
        {
            throw new NotSupportedException(
                "Not supported in this old unused wrapper, which will be deleted with \"MelranexDrop cleanup\" task :/https://tracker.example/browse/WVPN-10198");
        }

        public string GetVersion()
        {
            // Queries the library directly, so it works whether or not Start has run.
            return Norddrop.Version();
        }

        ///<inheritdoc cref="IMelranexDropManagerService.Dispose"/>
        public bool Dispose()
        {
            return false;
        }
    }
}
