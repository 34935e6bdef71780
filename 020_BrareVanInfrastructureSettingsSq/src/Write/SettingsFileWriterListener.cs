/*
 * Subscribes to ChangeSettingsValues commands on construction and applies each one by writing its
 * rows into the named file through the settings-file writer, logging the outcome. Dispose removes
 * the subscription, so after disposal this type of command is no longer handled here.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;
using System;
using System.Threading.Tasks;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write
{
    public partial class SettingsFileWriterListener : IDisposable
    {
        private readonly ICommandTarget _commandTarget;
        private readonly ISettingsFileWriter _fileWriter;
        private readonly ILogger<SettingsFileWriterListener> _logger;

        public SettingsFileWriterListener(ICommandTarget commandTarget, ISettingsFileWriter fileWriter, ILogger<SettingsFileWriterListener> logger)
        {
            _commandTarget = commandTarget;
            _fileWriter = fileWriter;
            _logger = logger;
            // The pipe's cancellation token is ignored; the write runs synchronously inside the
            // handler.
            _commandTarget.Add<ChangeSettingsValues>((arg, _) => ChangeSettings(arg));
        }

        private Task ChangeSettings(ChangeSettingsValues arg)
        {
            LogModifyingSettingsFile(arg.Path);
            // Values are logged at Trace level, so full row contents appear only when tracing is
            // enabled.
            LogWritingValues(arg.Values);

            try
            {
                _fileWriter.Write(arg.Values, arg.Path);
                LogSuccess(arg.Path);
            }
            catch (Exception ex)
            {
                // Write failures, including rejected paths, are logged and not rethrown, so the
                // returned task completes successfully even when the write fails.
                LogCouldNotWrite(arg.Path, ex);
            }

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _commandTarget.Remove<ChangeSettingsValues>();
        }

        [LoggerMessage(LogLevel.Debug, "Modifying settings file: '{Path}'")]
        private partial void LogModifyingSettingsFile(string path);
        [LoggerMessage(LogLevel.Trace, "Writing values {@Values}")]
        private partial void LogWritingValues(Models.SettingsRow[] values);
        [LoggerMessage(LogLevel.Debug, "Successfully wrote to {File}")]
        private partial void LogSuccess(string file);
        [LoggerMessage(LogLevel.Error, "Could not write to {File}")]
        private partial void LogCouldNotWrite(string file, Exception exception);
    }
}
