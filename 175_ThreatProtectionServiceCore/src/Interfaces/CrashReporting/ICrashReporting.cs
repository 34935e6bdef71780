namespace ThreatProtectionService.Core.Interfaces.CrashReporting;

public interface ICrashReporting
{
    Task SendException(Exception e);
}
