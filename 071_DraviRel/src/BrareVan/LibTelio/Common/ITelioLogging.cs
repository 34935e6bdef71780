/*
 * Logging sink with an adjustable level; each Log call carries its own level.
 */
using BrareVan.LibTelio.Entities;

namespace BrareVan.LibTelio.Common;

public interface ITelioLogging
{
    TelioLogLevel LogLevel { get; set; }

    void Log(TelioLogLevel logLevel, string message);
}
