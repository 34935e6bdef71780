namespace LorbeRel.Core.Interfaces.ErrorHandling;

public interface ICrashReportingClient
{
    void SendException(Exception exception, Dictionary<string, object>? extraData = null);
}
