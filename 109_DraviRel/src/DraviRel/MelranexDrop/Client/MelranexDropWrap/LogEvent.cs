/*
 * An immutable log record that pairs a level and a message with the moment it was created.
 */
using System;
using Microsoft.Extensions.Logging;

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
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
            // This is local time from DateTime.Now, not UTC, so ordering can shift across clock
            // changes.
            CreatedAt = DateTime.Now; 
        }
    }
}
