/*
 * Gathers logging settings through fluent calls, and Build then wires them into a Microsoft
 * logging builder. Build creates one level switch, registers a controller over it as a singleton,
 * and adds Serilog. The Serilog pipeline filters by that switch and adds the thread id, a
 * correlation id enricher and each extra property. It then lets every added ILoggerConfiguration
 * attach its own sinks in the order they were added.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Enrichers;
using BrareVan.Infrastructure.Logging.Extensions;
using Serilog;
using Serilog.Core;
using System.Collections.Generic;

namespace BrareVan.Infrastructure.Logging
{
    public class LoggingConfigurationBuilder
    {
        /// <summary>
        /// False lets AddSerilog replace the static Serilog logger with the one built here.
        /// </summary>
        private const bool PreserveStaticLogger = false;

        /// <summary>
        /// Repeating IncludeProperty with the same name overwrites the earlier value.
        /// </summary>
        private readonly Dictionary<string, object> _additionalProperties = new();

        private readonly List<ILoggerConfiguration> _configurations = new();

        /// <summary>
        /// Left at the default enum value, Trace, when UseLogLevel is never called.
        /// </summary>
        private LogLevel _logLevel;

        private bool _writeToProviders;

        public LoggingConfigurationBuilder UseLogLevel(LogLevel level)
        {
            _logLevel = level;
            return this;
        }

        public LoggingConfigurationBuilder IncludeProperty(string name, object value)
        {
            _additionalProperties[name] = value;
            return this;
        }

        /// <summary>
        /// Also forwards events to other registered Microsoft logging providers.
        /// </summary>
        public LoggingConfigurationBuilder WriteToProviders()
        {
            _writeToProviders = true;
            return this;
        }

        internal LoggingConfigurationBuilder AddConfiguration(ILoggerConfiguration configuration)
        {
            _configurations.Add(configuration);
            return this;
        }

        internal void Build(global::Microsoft.Extensions.Logging.ILoggingBuilder builder)
        {
            // The same switch instance feeds both the controller and the pipeline; that sharing is
            // what makes SetMinimumLevel take effect on live loggers.
            var levelSwitch = new LoggingLevelSwitch(_logLevel.ToLogEventLevel());
            builder.Services.AddSingleton<ILogLevelController>(new LogLevelController(levelSwitch));

            // The lambda runs when the service provider builds the logger. At that point it reads
            // the property and configuration lists as they stand then, not as they stood at Build.
            builder.Services.AddSerilog((serviceProvider, loggerConfiguration) =>
            {
                loggerConfiguration
                    .MinimumLevel.ControlledBy(levelSwitch)
                    .Enrich.WithThreadId()
                    .Enrich.With(new CorrelationIdEnricher());

                foreach (var additionalProperty in _additionalProperties)
                {
                    loggerConfiguration.Enrich.WithProperty(additionalProperty.Key, additionalProperty.Value);
                }

                foreach (var configuration in _configurations)
                {
                    configuration.Build(loggerConfiguration, serviceProvider);
                }
            }, PreserveStaticLogger, _writeToProviders);
        }
    }
}
