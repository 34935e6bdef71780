namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// Rewrites exception text in place, mutating the given object rather than returning a copy.
/// </summary>
public interface IExceptionMessageSanitizer
{
    void Sanitize(Exception exception);
}
