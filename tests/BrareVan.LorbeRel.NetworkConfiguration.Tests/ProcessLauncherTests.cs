using BrareVan.LorbeRel.NetworkConfiguration.Commands;

namespace BrareVan.LorbeRel.NetworkConfiguration.Tests;

public class ProcessLauncherTests
{
    [Test]
    public void Run_Returns_WhenTheOutputIsLargerThanThePipeBuffer()
    {
        Assume.That(OperatingSystem.IsWindows(), Is.False);

        var run = Task.Run(() => ProcessLauncher.Run("sh", "-c \"seq 1 100000\""));

        Assert.That(run.Wait(TimeSpan.FromSeconds(20)), Is.True);
        Assert.That(run.Result.Output, Does.EndWith("100000"));
    }
}
