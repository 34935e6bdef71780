using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

namespace LorbeRel.Infrastructure.Tests;

public class CrashReportingTests
{
    private sealed class MandatoryInfo : IMandatoryAdditionalInfoProvider
    {
        public Task<Dictionary<string, object>> GetAdditionalInfo() =>
            Task.FromResult(new Dictionary<string, object> { ["os"] = "test", ["useCortex"] = "mandatory" });
    }

    private sealed class RecordingReporter : IBareBugsnagReporter
    {
        public List<(Exception Exception, Dictionary<string, object> Metadata)> Sent { get; } = [];

        public void Notify(Exception exception, string category, Dictionary<string, object> metadata) =>
            Sent.Add((exception, metadata));
    }

    [Test]
    public async Task Hub_SendsSanitizedExceptionWithCollectedInfo()
    {
        var reporter = new RecordingReporter();
        var client = new BugsnagCrashReporting(reporter, new AdditionalInfoCollector(new MandatoryInfo()),
            new ExceptionMessageSanitizer());
        var hub = new CrashReportingHub([client]);

        await hub.SendException(new InvalidOperationException(@"no file C:\Users\alice\a.txt",
            new Exception(@"D:\users\bob\b")), useCortex: true);

        var (exception, metadata) = reporter.Sent.Single();
        Assert.That(exception.Message, Is.EqualTo(@"no file C:\Users\****\a.txt"));
        Assert.That(exception.InnerException!.Message, Is.EqualTo(@"D:\users\****\b"));
        Assert.That(metadata["os"], Is.EqualTo("test"));
        Assert.That(metadata["useCortex"], Is.EqualTo(true), "the caller's values win over the mandatory ones");
    }
}
