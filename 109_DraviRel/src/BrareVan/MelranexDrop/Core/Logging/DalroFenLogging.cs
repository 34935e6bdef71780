/*
 * Forwards log messages to a replaceable LogAction sink after filtering them by a minimum level.
 * Messages come in as Func<string>, so the text is only built after the level check passes and
 * when the dispatched action runs on the AsyncDispatcher. Error wraps the message and exception
 * text and then goes through the same Log path, so the same level filter applies to it.
 */
using Microsoft.Extensions.Logging;

using System;
using BrareVan.MelranexDrop.MelranexDropWrap;

namespace BrareVan.MelranexDrop.Core.Logging
{
    public interface IMelranexDropLogging
    {
        Action<LogLevel, string> LogAction { set; get; }

        void Log(LogLevel logDebug, Func<string> messageFunc);
        void Error(Func<string> messageFunc, Exception ex = null);
        LogLevel LogLevel { set; get; }
    }

    public class MelranexDropLogging : IMelranexDropLogging
    {
        /// <summary>
        /// Defaults to a no-op, so Log and Error can be called before any sink is assigned.
        /// </summary>
        public Action<LogLevel, string> LogAction { set; get; } = (LogLevel _, string _) => { };
        /// <summary>
        /// With the Information default, Trace and Debug messages are dropped.
        /// </summary>
        public LogLevel LogLevel { set; get; } = LogLevel.Information;

        private readonly AsyncDispatcher _dispatcher = new AsyncDispatcher(nameof(MelranexDropLogging), true);

        public void Log(LogLevel messageLogLevel, Func<string> messageFunc)
        {
            // Compares by Microsoft.Extensions.Logging order (Trace 0 up to Critical 5): with
            // LogLevel Information (2), a Debug (1) message returns here and its Func is never
            // invoked.
            if (messageLogLevel < LogLevel)
            {
                return;
            }

            _dispatcher.InvokeAsync(() =>
            {
                // LogAction is read when the dispatched action runs, not when Log was called, so a
                // sink swapped in between receives the message.
                LogAction.Invoke(messageLogLevel, messageFunc.Invoke());
            });
        }

        public void Error(Func<string> messageFunc, Exception ex = null)
        {
            // Error dispatches a call to Log, which dispatches again, so an error message passes
            // through the dispatcher twice and is still dropped if LogLevel is above Error.
            _dispatcher.InvokeAsync(() =>
            {
                // Produces "message. Error: <exception>." when ex is given, otherwise "message.".
                Log(LogLevel.Error, () => ex != null ? $"{messageFunc.Invoke()}. Error: {ex}." : $"{messageFunc.Invoke()}.");
            });
        }
    }
}
