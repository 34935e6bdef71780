namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

public interface IBareBugsnagReporter
{
    void Notify(Exception exception, string category, Dictionary<string, object> metadata);
}
