namespace LorbeRel.Core.Interfaces.ErrorHandling;

public interface ICrashReporting
{
    Task SendException(Exception exception, bool reuseIdentifier = false, bool useCortex = false);
}
