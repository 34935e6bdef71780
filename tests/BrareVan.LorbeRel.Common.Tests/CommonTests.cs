using BrareVan.LorbeRel.Common.CommandLine;
using BrareVan.LorbeRel.Common.Concurrency;

namespace BrareVan.LorbeRel.Common.Tests;

public class CommonTests
{
    [Test]
    public void BuildWindowsCommandLine_QuotesAndEscapesLikeTheCRuntime()
    {
        var line = CommandLineBuilder.BuildWindowsCommandLine(@"C:\Program Files\app.exe", "-n", "", "a b", "a\"b", @"dir\", @"x\\""y");

        Assert.That(line, Is.EqualTo(@"""C:\Program Files\app.exe"" -n """" ""a b"" ""a\""b"" ""dir\\"" ""x\\\\\""y"""));
        Assert.That(CommandLineBuilder.BuildWindowsCommandLine("", "a"), Is.Empty);
    }

    [Test]
    public async Task AsyncLock_HoldsUntilTheReleaserIsDisposed()
    {
        var mutex = new AsyncLock();

        using (await mutex.LockAsync(CancellationToken.None))
        {
            Assert.That(mutex.TryLock(out _, CancellationToken.None), Is.False);
            Assert.ThrowsAsync<TimeoutException>(() => mutex.LockAsync(10, CancellationToken.None));
        }

        Assert.That(mutex.TryLock(out var releaser, CancellationToken.None), Is.True);
        releaser!.Dispose();
    }
}
