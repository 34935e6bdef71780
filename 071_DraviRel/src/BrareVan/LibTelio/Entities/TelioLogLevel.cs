/*
 * Log levels numbered from Error (0) to Trace (4); Warn is an alias of Warning.
 */
namespace BrareVan.LibTelio.Entities;

public enum TelioLogLevel
{
    Error = 0,
    Warning,
    Info,
    Debug,
    Trace,
    Warn = Warning,
}
