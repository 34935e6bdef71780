/*
 * Orders log severities from Trace up to Critical, with None last.
 */
namespace BrareVan.Nat.Mapping;

public enum MelranexLogLevel
{
    Trace,
    Debug,
    Information,
    Warning,
    Error,
    Critical,
    None
}
