using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

/// <summary>
/// Sanitizes the exception, adds the collected info and hands it to the Bugsnag reporter.
/// </summary>
public class BugsnagCrashReporting : ICrashReportingClient
{
    private const string AdditionalInfoCategory = "AdditionalInfo";
    private readonly IBareBugsnagReporter _reporter;
    private readonly IAdditionalInfoCollector _infoCollector;
    private readonly IExceptionMessageSanitizer _sanitizer;

    public BugsnagCrashReporting(IBareBugsnagReporter reporter, IAdditionalInfoCollector infoCollector,
        IExceptionMessageSanitizer sanitizer)
    {
        _reporter = reporter;
        _infoCollector = infoCollector;
        _sanitizer = sanitizer;
    }

    public void SendException(Exception exception, Dictionary<string, object>? extraData = null)
    {
        _sanitizer.Sanitize(exception);
        var info = _infoCollector.Collect(extraData).GetAwaiter().GetResult();
        _reporter.Notify(exception, AdditionalInfoCategory, info);
    }
}
