/*
 * Sets up process-wide logging with a single builder chain: each logger, matched by "*", writes
 * Info and above to a file under the common application data folder, and unhandled exceptions are
 * logged as well.
 */
using System;
using System.IO;
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace UpdaterWindowsService.Configuration
{
    public static class LogsConfigurator
    {
        /// <summary>
        /// Path.Combine leaves the ${shortdate} token in the path as literal text.
        /// </summary>
        private static readonly string LogPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "MelranexUpdater",
            "logs",
            "updater-${shortdate}.log");

        public static void ConfigureLogging()
        {
            const LogLevel logLevel = LogLevel.Info;

            new LogConfigBuilder()
                .AddFileLogRule(new FileLogRule("*", logLevel, LogPath, false, false))
                .AddUnhandledExceptionLogging()
                .Build();
        }
    }
}
