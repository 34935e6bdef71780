/*
 * Sends setting writes as commands over a pipe instead of writing the SQLite file in this process,
 * while reads stay with the base storage. Write flattens the value into rows, pairs them with the
 * configured file path and resends until one attempt succeeds or a ten-second budget runs out,
 * waiting 100 ms between attempts. Once the budget is spent, the last failure is rethrown with its
 * original stack.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Settings.Sqlite.Exceptions;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Serialization;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc
{
    internal partial class IpcSettingsStorage : SqliteSettingsStorage
    {
        private readonly TimeSpan _totalWriteTimeout = TimeSpan.FromSeconds(10);
        private readonly TimeSpan _retryDelay = TimeSpan.FromMilliseconds(100);
        private readonly SqliteSettingsStorageConfiguration _configuration;
        private readonly ICommandSource _commandSource;
        private readonly ILogger<IpcSettingsStorage> _logger;

        public IpcSettingsStorage(
            IRepositoryFactory repository,
            ICommandSource commandSource,
            IOptionsMonitor<SqliteSettingsStorageConfiguration> options,
            ILogger<IpcSettingsStorage> logger,
            [ServiceKey]string serviceKey) : base(repository, serviceKey)
        {
            // Named options are read once for this service key; later changes seen by the monitor
            // do not reach this instance.
            _configuration = options.Get(serviceKey);
            _commandSource = commandSource;
            _logger = logger;
        }

        public override async Task Write<T>(string key, T value)
        {
            var row = KeyValueSerializer.GetPairs(key, value);

            ArgumentException.ThrowIfNullOrEmpty(_configuration.Path, "Path cannot be null");
            var command = new ChangeSettingsValues(_configuration.Path, row);

            var capturedException = default(ExceptionDispatchInfo);
            // One token bounds the whole loop, sends and delays alike; if every attempt fails
            // instantly that allows about 100 attempts (10 s / 100 ms).
            using var cts = new CancellationTokenSource(_totalWriteTimeout);

            while (!cts.IsCancellationRequested)
            {
                try
                {
                    await _commandSource.Command(command, cts.Token).ConfigureAwait(false);
                    return;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation raised by the send itself, including the overall timeout firing
                    // mid-send, ends the loop at once as a SettingsWriteException instead of
                    // retrying.
                    var ex = new SettingsWriteException("Write timed out or has been cancelled");
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Capturing keeps the original stack trace, so the final rethrow below points
                    // at the real failure.
                    capturedException = ExceptionDispatchInfo.Capture(ex);
                    await DelayBeforeRetrying(ex, key, cts.Token).ConfigureAwait(false);
                }
            }

            // The loop ends this way only after the token is cancelled outside a send, so the last
            // captured failure is logged and rethrown.
            if (capturedException is not null)
            {
                LogWriteFailed(capturedException.SourceException, key);
                capturedException.Throw();
            }
        }

        private async Task DelayBeforeRetrying(Exception exception, string key, CancellationToken ct)
        {
            try
            {
                LogWriteAttemptFailedWillRetry(exception, key);
                LogDelayingBeforeRetrying();
                // Cancellation of this delay is swallowed by the empty catch; the loop condition
                // then sees the cancelled token and stops.
                await Task.Delay(_retryDelay, ct).ConfigureAwait(false);
            }
            catch
            {
            }
        }

        [LoggerMessage(LogLevel.Error, "Write failed for key '{Key}'")]
        private partial void LogWriteFailed(Exception exception, string key);

        [LoggerMessage(LogLevel.Debug, "Write attempt failed for key '{Key}', will retry")]
        private partial void LogWriteAttemptFailedWillRetry(Exception exception, string key);

        [LoggerMessage(LogLevel.Debug, "Delaying before retrying")]
        private partial void LogDelayingBeforeRetrying();
    }
}
