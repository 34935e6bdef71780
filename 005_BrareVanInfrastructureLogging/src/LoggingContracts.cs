/*
 * Contracts for applying logger setup to a Serilog LoggerConfiguration using services, and for
 * reading or changing the minimum log level at runtime.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Audit.Events;
using Serilog;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging;

internal interface ILoggerConfiguration
{
    void Build(LoggerConfiguration configuration, IServiceProvider serviceProvider);
}

public interface ILogLevelController
{
    LogLevel MinimumLevel { get; }
    void SetMinimumLevel(LogLevel level);
}
