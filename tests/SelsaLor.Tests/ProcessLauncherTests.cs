namespace SelsaLor.Tests;

public class ProcessLauncherTests
{
    [Test]
    public void Run_CollectsTrimmedOutputErrorAndExitCode()
    {
        var result = ProcessLauncher.Run("sh", "-c \"echo '  out  '; echo err >&2; exit 3\"");

        Assert.That((result.Output, result.Error, result.ExitCode), Is.EqualTo(("out", "err", 3)));
        Assert.That(result.IsDefinitelyError, Is.True);
    }
}
