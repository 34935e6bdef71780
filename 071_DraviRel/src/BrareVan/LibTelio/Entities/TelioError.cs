/*
 * Error codes for Telio calls; None is 0, and NoError is an alias of it.
 */
namespace BrareVan.LibTelio.Entities;

public enum TelioError
{
    None = 0,
    InvalidKey,
    BadConfig,
    LockException,
    InvalidString,
    AlreadyStarted,
    NotStarted,
    Unknown,
    AdapterExists,
    NoError = None,
}
