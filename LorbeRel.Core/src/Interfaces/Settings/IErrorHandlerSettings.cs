using LorbeRel.Core.Errors;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IErrorHandlerSettings
{
    string UpdateChannel { get; }

    bool CanSendUsageData();

    Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions();

    Task<string[]> GetCrashReportingIgnoredExceptionTypes();

    Task<KnownExceptions[]> GetFendaToIgnoredExceptions();

    Task<string[]> GetFendaToIgnoredExceptionTypes();

    Task<TimeSpan> GetBugsnagCrashReportingTimeout();
}
