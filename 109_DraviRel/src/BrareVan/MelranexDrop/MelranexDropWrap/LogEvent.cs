/*
 * Immutable log record holding a level, its message text and the time of construction, taken from
 * local DateTime.Now.
 */
using System;
using Microsoft.Extensions.Logging;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    internal readonly struct LogEvent
    {
        internal LogLevel Level { get; }

        internal string MessageMangled { get; }

        internal DateTime CreatedAt { get; }

        public LogEvent(LogLevel level, string message)
        {
            Level = level;
            MessageMangled = message;
            CreatedAt = DateTime.Now;
        }
    }
}
