using LorbeRel.Core.Errors;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IServiceRemoteConfigSettings
{
    Task<KnownExceptions[]> GetFendaToIgnoredExceptions();

    Task<KnownExceptions[]> GetBugsnagIgnoredExceptions();

    Task<string[]> GetFendaToIgnoredExceptionTypes();

    Task<string[]> GetBugsnagIgnoredExceptionTypes();

    Task<TimeSpan> GetBugsnagCrashReportingTimeout();

    Task<string> GetApplyticsUrl();

    Task<string[]> GetKnownDateFormats();

    Task<string[]> GetKnownTimeFormats();

    Task<Tuple<string, string>[]> GetKnownMiddayDesignators();
}
