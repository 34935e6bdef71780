/*
 * Logging sink that filters messages by a level threshold and passes the rest to a replaceable
 * LogAction.
 */
using System;
using BrareVan.LibTelio.Common;
using BrareVan.LibTelio.Entities;

namespace BrareVan.LibTelio
{
    public class TelioLogging : ITelioLogging
    {
        public TelioLogLevel LogLevel { get; set; } = TelioLogLevel.Trace;

        public Action<TelioLogLevel, string> LogAction { get; set; } =
            (TelioLogLevel _, string _) => { };

        public void Log(TelioLogLevel messageLogLevel, string message)
        {
            // Messages whose level value is greater than LogLevel are dropped.
            if (messageLogLevel > LogLevel)
            {
                return;
            }
            LogAction.Invoke(messageLogLevel, message);
        }
    }
}
