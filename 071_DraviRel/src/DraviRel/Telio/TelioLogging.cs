/*
 * Filters log messages by level and forwards those that pass to a replaceable callback, which
 * defaults to a no-op.
 */
using System;
using DraviRel.Telio.Common;

namespace DraviRel.Telio
{
    public class TelioLogging : ITelioLogging
    {
        public Action<TelioLogLevel, string> LogAction { get; set; } = (_, _) => { };

        public TelioLogLevel LogLevel { get; set; } = TelioLogLevel.LogInfo;

        public void Log(TelioLogLevel messageLogLevel, string message)
        {
            // Levels that compare above LogLevel are dropped.
            if (messageLogLevel > LogLevel)
                return;
            LogAction.Invoke(messageLogLevel, message);
        }
    }
}
