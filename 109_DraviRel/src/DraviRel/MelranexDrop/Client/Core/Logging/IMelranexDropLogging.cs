/*
 * Logging contract with lazily built messages, a replaceable LogAction sink and a settable minimum
 * LogLevel.
 */
using Microsoft.Extensions.Logging;
using System;

#nullable enable

namespace DraviRel.MelranexDrop.Client.Core.Logging
{
    public interface IMelranexDropLogging
    {
        Action<LogLevel, string> LogAction { get; set; }

        void Log(LogLevel logDebug, Func<string> messageFunc);
        void Error(Func<string> messageFunc, Exception? ex = null);
        LogLevel LogLevel { get; set; }
    }
}
