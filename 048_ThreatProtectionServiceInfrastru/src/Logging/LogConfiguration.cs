using System;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;
using BrareVan.FendaTo.ThreatProtectionApp;

namespace ThreatProtectionService.Infrastructure.Logging
{
    public static class LogConfiguration
    {
        public static void EnableLogging()
        {
            Configure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "logs/threat-protection-${shortdate}.nwl"));
            RegisterAppDomainUnhandledExceptionLogging();
        }

        public static void Configure(string logFilePath)
        {
            var config = new LoggingConfiguration();
            var wrapperTarget = CreateAsyncFileTarget(config, logFilePath);
            config.LoggingRules.Add(new LoggingRule("*", GetLogLevel(), wrapperTarget));
            config.LoggingRules.Add(new LoggingRule("*", LogLevel.Warn, new FendaToLogger(new AnalyticsLogger())));
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Sets the AppDomain.CurrentDomain.UnhandledException logger
        /// </summary>
        public static void RegisterAppDomainUnhandledExceptionLogging()
        {
            AppDomain.CurrentDomain.UnhandledException += LogUnhandledException;
        }

        private static AsyncTargetWrapper CreateAsyncFileTarget(LoggingConfiguration configuration, string logFilePath)
        {
            var wrapper = new AsyncTargetWrapper("fileTarget", new FileTarget
            {
                FileName = logFilePath,
                Layout = "${longdate} ${uppercase:${level}} ${message} ${exception:format=ToString}",
                MaxArchiveFiles = 14 
            });
            configuration.AddTarget(wrapper);
            return wrapper;
        }

        private static void LogUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogManager.GetCurrentClassLogger().Error((Exception)e.ExceptionObject);
            LogManager.Flush(5000);
        }

        private static LogLevel GetLogLevel()
        {
#if DEBUG
            return LogLevel.Trace;
#elif LIBERATION
            return LogLevel.Trace;
#else
            return LogLevel.Info;
#endif
        }
    }
}
