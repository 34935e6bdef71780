/*
 * Publishes a setting change as a SettingChanged event for the file path given at construction,
 * without waiting for delivery.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.Infrastructure.Settings.Sqlite.Serialization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc
{
    internal sealed class IpcWriteableConfigurationProvider : IWriteableConfigurationProvider
    {
        private readonly string _path;
        private readonly IEventSource _source;
        private readonly ILogger<IpcWriteableConfigurationProvider> _logger;

        public IpcWriteableConfigurationProvider(
            string path,
            IEventSource source,
            ILogger<IpcWriteableConfigurationProvider>? service)
        {
            _path = path;
            _source = source;
            // A null logger falls back to a no-op logger, in which case publish failures are
            // silently dropped.
            _logger = service ?? NullLogger<IpcWriteableConfigurationProvider>.Instance;
        }

        public void Set<T>(string key, T value)
            => SetSafe(key, value);

        /// <summary>
        /// async void: Set returns before publishing finishes, and any serialization or publish
        /// failure is only logged here and never reaches the caller.
        /// </summary>
        private async void SetSafe<T>(string key, T value)
        {
            try
            {
                var row = KeyValueSerializer.GetPairs(key, value);
                var changes = new SettingChanged(_path, row);
                // CancellationToken.None means this class places no timeout on the publish.
                await _source.Publish(changes, CancellationToken.None).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "Failed to publish");
            }
        }
    }
}
