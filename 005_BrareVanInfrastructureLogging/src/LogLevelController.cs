/*
 * Exposes a Serilog level switch in terms of Microsoft LogLevel values, converting on every read
 * and write. Setting it changes filtering at runtime for every logger tied to that switch.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using Serilog.Core;

namespace BrareVan.Infrastructure.Logging;

internal sealed class LogLevelController : ILogLevelController
{
    private readonly LoggingLevelSwitch _levelSwitch;

    public LogLevelController(LoggingLevelSwitch levelSwitch)
    {
        _levelSwitch = levelSwitch;
    }

    public LogLevel MinimumLevel => _levelSwitch.MinimumLevel.ToMicrosoftLogEventLevel();

    public void SetMinimumLevel(LogLevel level)
    {
        _levelSwitch.MinimumLevel = level.ToLogEventLevel();
    }
}
