/*
 * Holds a library error's log level, code and message, which default to None and empty strings.
 * ToString serializes all three properties as JSON.
 */
using System.Text.Json;
using Microsoft.Extensions.Logging;
using BrareVan.LibTelio.Entities;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Entities
{
    public class TelioErrorLog
    {
        public LogLevel Level { get; set; } = LogLevel.None;
        public string Code { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public override string ToString() => JsonSerializer.Serialize(this);
    }
}
