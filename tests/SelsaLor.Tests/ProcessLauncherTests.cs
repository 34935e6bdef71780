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

    [Test]
    public void Run_KeepsOutputLinesApart()
    {
        var result = ProcessLauncher.Run("sh", "-c \"echo first; echo second\"");

        Assert.That(result.Output, Is.EqualTo("first" + Environment.NewLine + "second"));
    }

    [Test]
    public void Run_ReturnsWhenErrorOutputFillsThePipeBeforeOutputEnds()
    {
        var run = Task.Run(() => ProcessLauncher.Run("sh", "-c \"seq 20000 >&2; echo done\""));

        Assert.That(run.Wait(TimeSpan.FromSeconds(30)), Is.True);
        Assert.That(run.Result.Output, Is.EqualTo("done"));
    }
}
