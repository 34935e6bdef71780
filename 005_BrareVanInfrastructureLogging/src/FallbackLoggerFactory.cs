/*
 * Keeps one logger factory per distinct LogPathInfo value and hands out loggers from it. Each
 * factory is built once, on first request for that key, with a minimum level of Information. The
 * event log target is named by AppName and set to level Error. The file target writes under
 * LogPath to FileName without batching.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using System.Collections.Concurrent;

namespace BrareVan.Infrastructure.Logging
{
    public static class FallbackLoggerFactory
    {
        /// <summary>
        /// Keys compare by value, so equal LogPath, AppName and FileName share one factory.
        /// Factories are never removed or disposed here.
        /// </summary>
        private static readonly ConcurrentDictionary<LogPathInfo, ILoggerFactory> _loggerFactorySet = new();

        /// <summary>
        /// The `in` modifier passes the struct by readonly reference rather than by copy.
        /// </summary>
        public static ILogger<T> CreateLogger<T>(this in LogPathInfo logPathInfo)
        {
            return GetOrAdd(in logPathInfo).CreateLogger<T>();
        }

        public static ILoggerFactory GetOrAdd(this in LogPathInfo logPathInfo)
        {
            // Under a race, GetOrAdd may run Init more than once for the same key, but only one
            // factory is stored and returned to every caller.
            return _loggerFactorySet.GetOrAdd(logPathInfo, Init);
        }

        private static ILoggerFactory Init(LogPathInfo logPathInfo)
        {
            var loggerFactory = LoggerFactory.Create(builder =>
            {
                builder.AddLorbeRel(configurationBuilder =>
                {
                    configurationBuilder
                        .UseLogLevel(LogLevel.Information)
                        .ToEventLog(logPathInfo.AppName, configuration =>
                        {
                            configuration
                                .WithLevel(LogLevel.Error);
                        })
                        .ToFiles(configuration =>
                        {
                            configuration
                                .UsePath(logPathInfo.LogPath)
                                .ToFile(f =>
                                {
                                    f.WithFileName(logPathInfo.FileName)
                                        .WithoutBatching();
                                });
                        });
                });
            });

            return loggerFactory;
        }
    }
}
