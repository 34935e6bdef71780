/*
 * Filters messages by level and queues delivery to LogAction on a background AsyncDispatcher, so
 * messageFunc runs inside the queued call rather than at the Log call.
 */
using DraviRel.MelranexDrop.Client.MelranexDropWrap;
using System;
using Microsoft.Extensions.Logging;

#nullable enable

namespace DraviRel.MelranexDrop.Client.Core.Logging;

public class MelranexDropLogging : IMelranexDropLogging
{
    private readonly AsyncDispatcher _dispatcher = new AsyncDispatcher("MelranexDropLogging", isBackground: true);

    public Action<LogLevel, string> LogAction { get; set; } = (l, m) => { };

    public LogLevel LogLevel { get; set; } = LogLevel.Information;

    public void Log(LogLevel messageLogLevel, Func<string> messageFunc)
    {
        // Below-threshold messages return before messageFunc is touched; for example, Debug is
        // dropped under the default Information.
        if (messageLogLevel < LogLevel) 
            return;
        _dispatcher.InvokeAsync(() => LogAction(messageLogLevel, messageFunc()));
    }

    public void Error(Func<string> messageFunc, Exception? ex = null)
    {
        // Queues a call to Log, which checks the level when it runs and then appends either the
        // exception or a trailing period.
        _dispatcher.InvokeAsync(() => Log(LogLevel.Error, () => ex != null ? $"{messageFunc()}. Error: {ex}." : messageFunc() + "."));
    }
}
